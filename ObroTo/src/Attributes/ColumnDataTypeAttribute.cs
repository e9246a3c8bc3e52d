using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Soap;

namespace ObroTo.Attributes
{
	/// <summary>
	/// 列のデータ型を識別する属性
	/// </summary>
    public class ColumnDataTypeAttribute : ColumnAttribute
    {
		/// <summary>
		/// コンストラクタ
		/// </summary>
        public ColumnDataTypeAttribute()
            : base("", 0)
        {
        }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="text">列名</param>
		/// <param name="width">列幅</param>
		public ColumnDataTypeAttribute(string text, int width)
			: base(text, width)
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="text">列名</param>
		/// <param name="width">列幅</param>
		/// <param name="horAlign">配置</param>
		public ColumnDataTypeAttribute(string text, int width,
			HorizontalAlignment horAlign)
			: base(text, width, horAlign)
		{
		}

		/// <summary>
		/// 列属性を取得する
		/// </summary>
		/// <param name="prop"></param>
		/// <returns></returns>
		public static ColumnDataTypeAttribute GetPropertyColumnDataTypeAttribute(PropertyDescriptor prop)
		{
			AttributeCollection attrs = AttributeUtil.GetAttributes(prop);
			// When several match, the first one in collection order is returned.
			foreach (Attribute attr in attrs)
			{
				// Exact type match, not "is": a subclass of ColumnDataTypeAttribute on the
				// property is skipped.
				if (attr.GetType() == typeof(ColumnDataTypeAttribute))
				{
					return (ColumnDataTypeAttribute)attr;
				}
			}

			// Null means the property carries no data type column; callers must check before use.
			return null;
		}
    }
}
