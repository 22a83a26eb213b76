/*
 * AnswerType picks the answer style; QuestionType picks text content, image content or both.
 */
namespace Teldavia.Challenge
{
    public enum AnswerType
    {
        Selection,
        Order,
        FreeType
    }
    public enum QuestionType
    {
        TextOnly,
        ImageOnly,
        TextAndImage
    }
}
