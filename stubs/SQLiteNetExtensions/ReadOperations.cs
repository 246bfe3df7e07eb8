// Stand-in for the SQLiteNetExtensions package (no registry serves it): the two connection extensions
// that the repositories call. Reads fill each [OneToOne] property from the row its foreign key points to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Reads fill only [OneToOne] properties, with one primary-key query each, recursing when
    /// asked; InsertOrReplaceAllWithChildren just stores the given rows and ignores recursive,
    /// whereas the package would also write related objects.
    /// </summary>
    public static class ReadOperations
    {
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var table = conn.Table<T>();
            var list = (filter == null ? table : table.Where(filter)).ToList();
            foreach (var item in list)
                GetChildren(conn, item, recursive);
            return list;
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            foreach (var element in elements)
                conn.InsertOrReplace(element);
        }

        static void GetChildren(SQLiteConnection conn, object element, bool recursive)
        {
            var type = element.GetType();
            foreach (var relation in type.GetRuntimeProperties().Where(p => p.GetCustomAttribute<OneToOneAttribute>() != null))
            {
                var foreignKey = type.GetRuntimeProperties().FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == relation.PropertyType)
                                 ?? type.GetRuntimeProperty(relation.Name + "Id");
                var key = foreignKey?.GetValue(element);
                if (key == null)
                    continue;
                var mapping = conn.GetMapping(relation.PropertyType);
                var child = conn.Query(mapping, $"select * from \"{mapping.TableName}\" where \"{mapping.PK.Name}\" = ?", key).FirstOrDefault();
                if (child != null && recursive)
                    GetChildren(conn, child, true);
                relation.SetValue(element, child);
            }
        }
    }
}
