/*
 * Declares attributes that map an entity class to its table name and its properties to field
 * names. Separate markers flag the key field and properties that are not fields, and a constant
 * holds the text format used for stored date-times.
 */
using System;

namespace Focus.DBFactory
{
    /// <summary>
    /// 实体类对应的数据表名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TableNameAttribute : Attribute
    {
        /// <summary>
        /// The constructor is the only place TableName is set, because its setter is private.
        /// Inherited = true in the usage lets subclasses of a marked class carry the same table
        /// name.
        /// </summary>
        public TableNameAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }

    /// <summary>
    /// 主键字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyFieldAttribute : Attribute
    {
    }

    /// <summary>
    /// 属性对应的字段名
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        /// <summary>
        /// Both values are fixed here, since the setters are private, and isField is stored exactly
        /// as given.
        /// </summary>
        public FieldAttribute(string fieldName, bool isField)
        {
            FieldName = fieldName;
            IsField = isField;
        }

        public string FieldName { get; private set; }

        public bool IsField { get; private set; }
    }

    /// <summary>
    /// 不是数据表字段的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotFieldAttribute : Attribute
    {
    }

    /// <summary>
    /// 数据命令的公用设置
    /// </summary>
    public static class FocusDBCommand
    {
        /// <summary>
        /// 以文本保存的日期时间格式
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
