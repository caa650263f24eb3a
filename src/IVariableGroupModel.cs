/*
 * Named group of the kind IDataModel.GetQuestionCategories returns for user query variables.
 */
namespace DRALAREN.Guide.Common
{
    public interface IVariableGroupModel
    {
        string Name { get; set; }
    }
}
