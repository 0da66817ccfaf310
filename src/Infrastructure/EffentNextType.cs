using System.Data.SQLite;

namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// Conditions under which a following statement runs, based on the previous result.
    /// </summary>
    public enum EffentNextType
    {
        None,//对结果集无要求
        WhenHaveContine,//有记录集时执行
        WhenNoHaveContine,//无记录集时执行
        ExcuteEffectRows,//影响行数大于0执行
        SolicitationEvent,//主动式
    }
}
