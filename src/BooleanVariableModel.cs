/*
 * Boolean variable model: it sets a localized type name, and its validation never reports an
 * error.
 */
namespace DRALAREN.Guide.Common
{
  using DRALAREN.WPF.Framework;
  public class BooleanVariableModel : VariableModel
  {
    public BooleanVariableModel()
    {
      FriendlyVariableTypeName = Resources.GetString("Msg1057 Boolean");
    }

    protected override string ValidateValue()
    {
      return null;
    }
  }
}
