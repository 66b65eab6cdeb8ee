/*
 * Maps one process-step record onto a SqlSugar table, holding its name, type, serial number,
 * timing, quality result, target model, remark and station. Property initializers give new objects
 * defaults, while the column attributes decide which columns the database fills or a write skips.
 */
using SqlSugar;
using System;

namespace Biz.Process.Models
{
    [SugarTable(TableDescription = "工序记录表")]
    public class ProcessRecord
    {
        /// <summary>
        /// The database assigns this identity value, so inserts leave it out and the repository
        /// reads it back afterwards.
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true, ColumnDescription = "ID", IsOnlyIgnoreInsert = true)]
        public int Id { get; set; }

        [SugarColumn(ColumnDescription = "工序名称")]
        public string ProcessName { get; set; } = string.Empty;

        [SugarColumn(ColumnDescription = "工序类型", IsNullable = true)]
        public string ProcessType { get; set; } = string.Empty;

         
         
        [SugarColumn(ColumnDescription = "序列号", IsNullable = true)]
        public string SerialNo { get; set; } = string.Empty; // 示例：序列号也可以使用属性初始化器

        [SugarColumn(ColumnDescription = "开始时间")]
        public DateTime StartTime { get; set; } = DateTime.Now; // 示例：开始时间使用当前时间初始化

        /// <summary>
        /// Defaults to construction time, so a record built without setting it is stored with an
        /// end time rather than NULL.
        /// </summary>
        [SugarColumn(ColumnDescription = "结束时间", IsNullable = true)]
        public DateTime? EndTime { get; set; } = DateTime.Now; // 示例：结束时间使用当前时间初始化

        /// <summary>
        /// Never written by updates; on insert the database server's time is used.
        /// </summary>
        [SugarColumn(ColumnDescription = "创建时间", IsOnlyIgnoreUpdate = true, InsertServerTime = true, IsNullable = true)]
        public DateTime CreateTime { get; set; } = DateTime.Now; // 示例：创建时间使用当前时间初始化

        [SugarColumn(ColumnDescription = "质量状态", IsNullable = true)]
        public string Quality { get; set; } = "OK"; // 示例：质量状态使用默认值 "OK"

        [SugarColumn(ColumnDescription = "目标模型类型", IsNullable = true)]
        public string TargetModelType { get; set; }

        /// <summary>
        /// Left out of inserts, so a new row holds NULL here.
        /// </summary>
        [SugarColumn(ColumnDescription = "更新时间",
            IsOnlyIgnoreInsert = true, 
            UpdateServerTime = true, 
            IsNullable = true)]
        public DateTime? UpdateTime { get; set; }

        [SugarColumn(ColumnDescription = "备注",
            IsNullable = true)]
        public string Remark { get; set; }

        [SugarColumn(ColumnDescription = "工位",
            IsNullable = true)]
        public string Position { get; set; }
    }
}
