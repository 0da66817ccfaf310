namespace LabelDesigner.Model
{
    /// <summary>
    /// One product category of a tenant; Item.CategoryId points at its Id.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// 分类编号
        /// </summary>
        public long Id { set; get; }
        /// <summary>
        /// 分类编码
        /// </summary>
        public string Code { set; get; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string Name { set; get; }
    }
}
