/*
 * Name-matching modes: prefix, suffix, substring or exact match.
 */
namespace LabelDesigner.Infrastructure
{
    public enum FileNameMode
    {
        StartWith,
        EndWith,
        Contains,
        Equals
    };
}
