namespace LabelDesigner.Model
{
    /// <summary>
    /// Base of the rows shown in the designer's grids.
    /// </summary>
    public class GridDataBase
    {
    }
}
