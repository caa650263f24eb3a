/*
 * Turns an integer nesting level into a four-part margin string for a WPF binding, widening only
 * the left part by 25 units for each level.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DRALAREN.Guide.Common
{
   public class IndentToMarginConverter : IValueConverter
   {

      #region IValueConverter Members
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (value == null || !(value is int) || !(parameter is string)) return null;
         string[] args = (parameter as string).Split(';');
         if (args.Length != 4) return null;
         int left;
         if (Int32.TryParse(args[0], out left))
         {
            // Example: parameter "10;0;5;0" with value 2 gives a left part of 10 + 2*25 = 60, so
            // "60,0,5,0"; the other three parts are copied without parsing.
            return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", left + (int)value * 25, args[1], args[2], args[3]);
         }
         return null;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }

      #endregion // IValueConverter Members
   }
}
