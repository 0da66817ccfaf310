/*
 * Enumerations for grid unit steps one to five, the centimeter or inch measuring scale, and
 * text-matching modes for queries.
 */
namespace LabelDesigner
{
    public enum GridUnitValue
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
    }

    public enum Scaletype
    {
        centimeter = 0,
        inch = 1,
    }

    public enum QueryMethods
    {
        Contains,        // 包含
        StartsWith,        // 开始字符
        EndsWith,        //结束字符
        Equals,
        Between,
    }    
}
