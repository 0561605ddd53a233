/*
 * Copies each row of a data reader into a new T by matching column names to T's public properties
 * regardless of case, and collects the objects in a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Providers.SP.Helper
{
    public class DataMapper
    {
        public List<T> MapData<T>(IDataReader dr) where T : new()
        {
            Type businessEntityType = typeof(T);
            List<T> entities = new List<T>();
            // Property names are stored under upper-case keys, so a column named "tenantid" finds
            // the TenantId property.
            Hashtable hashtable = new Hashtable();
            PropertyInfo[] properties = businessEntityType.GetProperties();
            foreach (PropertyInfo info in properties)
            {
                hashtable[info.Name.ToUpper()] = info;
            }
            while (dr.Read())
            {
                T newObject = new T();
                for (int index = 0; index < dr.FieldCount; index++)
                {
                    PropertyInfo info = (PropertyInfo)hashtable[dr.GetName(index).ToUpper()];
                    // Columns with no matching settable property are skipped, and those properties
                    // keep their defaults.
                    if ((info != null) && info.CanWrite)
                    {
                        // A value that cannot be assigned, such as one of a mismatched type, is
                        // swallowed, and the property keeps its default.
                        try
                        {
                            info.SetValue(newObject, dr.GetValue(index), null);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                entities.Add(newObject);
            }
            // The reader is closed here, so the caller cannot read further result sets from it.
            dr.Close();
            return entities;
        }

    }
}
