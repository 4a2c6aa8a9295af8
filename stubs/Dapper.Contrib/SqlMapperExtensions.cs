// Stand-in for the Dapper.Contrib package, which the package registry here does not serve.
// It holds only the members that DP900Library calls, and does their work through Dapper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }

        public TableAttribute(string tableName)
        {
            Name = tableName;
        }
    }

    /// <summary>
    /// Marks the key column: never inserted or updated, and the row's identity for updates and deletes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a property that is not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ComputedAttribute : Attribute
    {
    }

    public static class SqlMapperExtensions
    {
        public static IEnumerable<T> GetAll<T>(this IDbConnection connection) where T : class
        {
            return connection.Query<T>("SELECT * FROM " + TableName(typeof(T)));
        }

        /// <summary>
        /// Inserts one entity and returns its new row id, or each entity of a list and returns how many.
        /// The id is not written back into the entity.
        /// </summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert) where T : class
        {
            if (entityToInsert is IEnumerable list)
            {
                long count = 0;
                foreach (object entity in list)
                {
                    InsertOne(connection, entity);
                    count++;
                }
                return count;
            }
            return InsertOne(connection, entityToInsert);
        }

        /// <summary>
        /// Sets every stored column on the row whose key matches; true when a row changed.
        /// </summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate) where T : class
        {
            Type type = entityToUpdate.GetType();
            string key = KeyProperty(type).Name;
            string sql = "UPDATE " + TableName(type) + " SET "
                + string.Join(", ", Columns(type).Select(p => p.Name + " = @" + p.Name))
                + " WHERE " + key + " = @" + key;
            return connection.Execute(sql, entityToUpdate) > 0;
        }

        /// <summary>
        /// Deletes by key alone, one entity or each entity of a list; true when a row went.
        /// </summary>
        public static bool Delete<T>(this IDbConnection connection, T entityToDelete) where T : class
        {
            if (entityToDelete is IEnumerable list)
            {
                bool deleted = false;
                foreach (object entity in list)
                {
                    deleted |= DeleteOne(connection, entity);
                }
                return deleted;
            }
            return DeleteOne(connection, entityToDelete);
        }

        private static long InsertOne(IDbConnection connection, object entity)
        {
            Type type = entity.GetType();
            List<PropertyInfo> columns = Columns(type);
            string sql = "INSERT INTO " + TableName(type)
                + " (" + string.Join(", ", columns.Select(p => p.Name)) + ")"
                + " VALUES (" + string.Join(", ", columns.Select(p => "@" + p.Name)) + ");"
                + " SELECT last_insert_rowid()";
            return connection.ExecuteScalar<long>(sql, entity);
        }

        private static bool DeleteOne(IDbConnection connection, object entity)
        {
            Type type = entity.GetType();
            PropertyInfo key = KeyProperty(type);
            string sql = "DELETE FROM " + TableName(type) + " WHERE " + key.Name + " = @id";
            return connection.Execute(sql, new { id = key.GetValue(entity) }) > 0;
        }

        private static string TableName(Type type)
        {
            TableAttribute table = type.GetCustomAttribute<TableAttribute>();
            return table != null ? table.Name : type.Name;
        }

        private static PropertyInfo KeyProperty(Type type)
        {
            return type.GetProperties().First(p => p.IsDefined(typeof(KeyAttribute)));
        }

        /// <summary>
        /// The stored columns: public settable properties that are neither the key nor computed.
        /// </summary>
        private static List<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties()
                .Where(p => p.GetSetMethod() != null
                    && !p.IsDefined(typeof(KeyAttribute)) && !p.IsDefined(typeof(ComputedAttribute)))
                .ToList();
        }
    }
}
