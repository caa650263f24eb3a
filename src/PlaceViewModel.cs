using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
   /// <summary>
   /// Base for the "place this item" prompt rows. The view shows Instructions, or ErrorInstructions
   /// when InError is set, and IsPlaced disables OK.
   /// </summary>
   public abstract class PlaceViewModel: BaseViewModel
   {
      #region Protected fields

      protected string m_instructions;

      protected string m_errorInstructions;

      protected bool m_inError;

      private bool m_isPlaced;

      #endregion // Protected fields

      #region get/set properties

      /// <summary>
      /// The Instruction property is bound to the instruction text in the Place 
      /// control view
      /// </summary>
      public string Instructions
      {
         get { return m_instructions; }
         set { SetField<string>(ref m_instructions, value, "Instructions"); }
      }

      /// <summary>
      /// Error instructions will be displayed instead of platform instructions if InError is true.
      /// </summary>
      public string ErrorInstructions
      {
         get { return m_errorInstructions; }
         set { SetField<string>(ref m_errorInstructions, value, "ErrorInstructions"); }
      }

      /// <summary>
      /// Indicates whether an error occurred in the execution of or user intervention of
      /// the primitive associated with this action.
      /// InError will be checked and set when the Place view is shown for the second time.
      /// If InError is true, ErrorInstructions will be displayed instead of Instructions, 
      /// and OK button will be disabled.
      /// </summary>
      public bool InError
      {
         get { return m_inError; }
         set { SetField<bool>(ref m_inError, value, "InError"); }
      }

      /// <summary>
      /// Public property
      /// </summary>
      public string Step { get; set; }

      /// <summary>
      /// Indicates if the labware has been placed. This property is bound to the
      /// OK button and will disable the button if the item has already been placed.
      /// </summary>
      public bool IsPlaced
      {
         get { return m_isPlaced; }
         set { SetField<bool>(ref m_isPlaced, value, "IsPlaced"); }
      }

      #endregion // get/set properties

      #region abstract properties

      /// <summary>
      /// The model of any BaseViewModel derived class MUST derive from BaseModel.
      /// PlaceViewModel does not derive from LabwareViewModel but instead contains
      /// LabwareViewModel as a member. We return null and avoid validation.
      /// </summary>
      /// <returns></returns>
      protected override object GetModel()
      {
         // Returning null skips the base model validation, since this type has no model of its
         // own.
         return null;
      }

      public abstract string Type { get; }
      public abstract string Name { get; }
      public abstract string InstanceName { get; }
      public abstract string Position { get; }
      public abstract string ImageFileName { get; }
      public abstract string Note { get; }
      public abstract string Barcode { get; set; }
      public abstract BaseViewModel GetViewModel { get; }
      #endregion // abstract properties
   }
}
