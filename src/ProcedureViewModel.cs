/*
 * Wraps a ProcedureModel for binding, passing reads and writes through to the model and raising
 * change notification only when a value actually changes. Progress and total both feed the derived
 * Status text, so their setters also notify Status. Find locates the first procedure in a list
 * that has a given name and is not yet completed.
 */
using DRALAREN.WPF.Framework;
using System;
using System.Collections.ObjectModel;


namespace DRALAREN.Guide.Common
{
   public class ProcedureViewModel : BaseViewModel
   {

      #region constructors

      public ProcedureViewModel(ProcedureModel procedure)
      {
         m_procedure = procedure;
         // Completion is tracked only in this view model, not in the model, and it raises no
         // change notification.
         IsProcedureCompleted = false;
      }

      #endregion // constructors

      #region public properties

      public string Name
      {
         get { return m_procedure.Name; }
         set
         {
            if (value != m_procedure.Name)
            {
               m_procedure.Name = value;
               OnPropertyChanged("Name");
            }
         }
      }

      public string DisplayName
      {
         get
         {
            if (String.IsNullOrEmpty(m_procedure.DisplayName))
               return m_procedure.Name;
            return m_procedure.DisplayName;
         }
      }

      public int NestedLevel
      {
         get { return m_procedure.NestedLevel; }
         set
         {
            if (value != m_procedure.NestedLevel)
            {
               m_procedure.NestedLevel = value;
               OnPropertyChanged("NestedLevel");
            }
         }
      }

      public int CurrentProgress
      {
         get { return m_procedure.CurrentProgress; }
         set
         {
            if (value != m_procedure.CurrentProgress)
            {
               m_procedure.CurrentProgress = value;
               OnPropertyChanged("CurrentProgress");
               // Status is derived from this value, so bound status text must be told to refresh
               // as well.
               OnPropertyChanged("Status");
            }
         }
      }

      public int Total
      {
         get { return m_procedure.Total; }
         set
         {
            if (value != m_procedure.Total)
            {
               m_procedure.Total = value;
               OnPropertyChanged("Total");
               OnPropertyChanged("Status");
            }
         }
      }


      public string Status
      {
         get
         {
            // A total of zero or less means there is no known count, so no status text is shown;
            // for 3 of 10, the values 3 and 10 are passed to the resource format.
            if (m_procedure.Total > 0)
            {
               return Resources.GetString("Msg26 Procedure Status", m_procedure.CurrentProgress, m_procedure.Total);
            }
            return String.Empty;
         }
      }

      public bool IsProcedureCompleted { get; set; }

      #endregion // public properties

      #region public methods

      public static ProcedureViewModel Find(ObservableCollection<ProcedureViewModel> procedureList, string procedureName)
      {
         // The name match is case-sensitive and culture-aware. Completed entries are skipped, so
         // when a name repeats the first entry not yet completed is returned. A null list gives
         // null.
         if (procedureList != null)
            foreach (ProcedureViewModel procedureViewModel in procedureList)
               if (String.Compare(procedureViewModel.Name, procedureName, StringComparison.CurrentCulture) == 0 &&
                  !procedureViewModel.IsProcedureCompleted)
                  return procedureViewModel;
         return null;
      }

      #endregion // public methods

      #region protected methods

      protected override object GetModel()
      {
         return m_procedure;
      }
      #endregion // protected methods

      #region protected fields

      protected ProcedureModel m_procedure; // instance of ProcedureModel for instance of ProcedureViewModel

      #endregion // protected fields
   }
}
