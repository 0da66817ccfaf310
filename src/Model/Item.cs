namespace LabelDesigner.Model
{
    /// <summary>
    /// One product row for label printing, holding codes, name, prices and how many labels to
    /// print.
    /// </summary>
    public class Item : GridDataBase
    {
        public Item()
        {
            // Defaults to one so a new item prints a single label until changed; being uint, the
            // count can never be negative, though zero can still be assigned.
            this.PrintCount = 1;
        }
        /// <summary>
        /// 行号
        /// </summary>
        public decimal RowNo { set; get; }
        /// <summary>
        /// 货品编码
        /// </summary>
        public string Code { set; get; }
        /// <summary>
        /// 自编码
        /// </summary>
        public string SelfCode { set; get; }
        /// <summary>
        /// 货品名称
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// 货品分类
        /// </summary>
        public long CategoryId { set; get; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Specification { set; get; }
        /// <summary>
        /// 打印数量
        /// </summary>
        public uint PrintCount { set; get; }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { set; get; }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SalePrice { set; get; }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice { set; get; }
    }
}
