/*
 * Holds one procedure's name, optional display label, nesting level and progress counts as plain
 * properties with no change notification, for ProcedureViewModel to wrap.
 */
using System;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
   public class ProcedureModel : BaseModel
   {
      #region Private fields

      /// <summary>
      /// Empty, so GetValidationError finds no name in it and returns null for every property.
      /// </summary>
      protected static readonly String[] ValidatedPropertiesList = new string[0];

      #endregion

      #region constructors

      public ProcedureModel()
      { }

      /// <summary>
      /// Sets only the name and nesting level; progress and total start at zero and DisplayName at
      /// null.
      /// </summary>
      public ProcedureModel(String name, int nestedLevel)
      {
         Name = name;
         NestedLevel = nestedLevel;
      }
      #endregion // constructors

      #region public properties

      public string Name { get; set; }
      public string DisplayName { get; set; }
      public int NestedLevel { get; set; }
      public int CurrentProgress { get; set; }
      public int Total { get; set; }

      #endregion // public properties

      #region Protected methods

      protected override string GetValidationError(String propertyName)
      {
         if (Array.IndexOf(ValidatedProperties(), propertyName) < 0)
            return null;
         return null;
      }

      #endregion // Protected methods

      #region Protected methods that should be overridden

      protected override string[] ValidatedProperties()
      {
         return ValidatedPropertiesList;
      }

      #endregion // Protected methods that should be overridden
   }
}
