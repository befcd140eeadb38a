using System.Reflection;

namespace TAX.HTKK.Utilities.Entity
{
    public class HTKKProperty
    {
        /// <summary>Giá trị thuộc tính (hoặc trường) tên propertyName của obj; "" nếu không có hay giá trị null.</summary>
        public static object GetPropertyValue(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName)) return "";
            PropertyInfo prop = obj.GetType().GetProperty(propertyName);
            object value = null;
            if (prop != null)
                value = prop.GetValue(obj, null);
            else
            {
                FieldInfo field = obj.GetType().GetField(propertyName);
                if (field != null) value = field.GetValue(obj);
            }
            return value ?? "";
        }
    }
}
