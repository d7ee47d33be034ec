// Stand-in for the AWS SDK for Unity's DynamoDB object-persistence API (Amazon.DynamoDBv2.DataModel) and its
// result/callback types. DynamoDBContext maps a class by its attributes: [DynamoDBTable] names the table and the
// [DynamoDBHashKey]/[DynamoDBRangeKey]/[DynamoDBProperty] properties become attributes as the SDK stores them
// (numbers as N, bool as N 1/0, strings as S, DateTime as an ISO-8601 UTC S, dictionaries as M; null is left
// out). SaveAsync writes the item into the in-memory tables (DynamoDBTables); LoadAsync reads it back by hash
// (and range) key, null when there is none. Both answer at once through the callback; an error comes back
// in the result's Exception, as the SDK gives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
    public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult result);
    public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

    public class AmazonDynamoDBResult
    {
        public Exception Exception { get; internal set; }
    }

    public class AmazonDynamoDBResult<T> : AmazonDynamoDBResult
    {
        public T Result { get; internal set; }
    }
}

namespace Amazon.DynamoDBv2.DataModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DynamoDBTableAttribute : Attribute
    {
        public string TableName { get; private set; }
        public DynamoDBTableAttribute(string tableName) { TableName = tableName; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DynamoDBPropertyAttribute : Attribute { }
    public class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute { }
    public class DynamoDBRangeKeyAttribute : DynamoDBPropertyAttribute { }

    public class DynamoDBContext
    {
        private readonly IAmazonDynamoDB mClient;

        public DynamoDBContext(IAmazonDynamoDB client) { mClient = client; }

        public void SaveAsync<T>(T value, AmazonDynamoDBCallback callback)
        {
            var result = new AmazonDynamoDBResult();
            try
            {
                var map = new Mapping(typeof(T));
                var item = new Dictionary<string, AttributeValue>();
                foreach (var p in map.Properties)
                {
                    var v = ToAttribute(p.GetValue(value));
                    if (v != null) item[p.Name] = v;
                    else if (p == map.Hash || p == map.Range) throw new InvalidOperationException("The key property " + p.Name + " is not set");
                }
                DynamoDBTables.Put(map.Table, map.Hash.Name, map.Range == null ? null : map.Range.Name, item);
            }
            catch (InvalidOperationException e) { result.Exception = e; }
            if (callback != null) callback(result);
        }

        public void LoadAsync<T>(object hashKey, object rangeKey, AmazonDynamoDBCallback<T> callback)
        {
            var result = new AmazonDynamoDBResult<T>();
            try
            {
                var map = new Mapping(typeof(T));
                var key = new Dictionary<string, AttributeValue> { { map.Hash.Name, KeyValue(map.Hash, hashKey) } };
                if (map.Range != null) key[map.Range.Name] = KeyValue(map.Range, rangeKey);
                var item = DynamoDBTables.Find(map.Table, key);
                if (item != null)
                {
                    T obj = Activator.CreateInstance<T>();
                    foreach (var p in map.Properties)
                        if (item.ContainsKey(p.Name)) p.SetValue(obj, FromAttribute(item[p.Name], p.PropertyType));
                    result.Result = obj;
                }
            }
            catch (InvalidOperationException e) { result.Exception = e; }
            if (callback != null) callback(result);
        }

        private static AttributeValue KeyValue(PropertyInfo p, object value)
        {
            var v = ToAttribute(value);
            if (v == null) throw new InvalidOperationException("Unable to convert key value for property " + p.Name);
            return v;
        }

        private class Mapping
        {
            public readonly string Table;
            public readonly PropertyInfo Hash, Range;
            public readonly List<PropertyInfo> Properties;

            public Mapping(Type type)
            {
                var table = type.GetCustomAttribute<DynamoDBTableAttribute>();
                if (table == null) throw new InvalidOperationException("Type " + type.Name + " has no DynamoDBTable attribute");
                Table = table.TableName;
                // Only properties marked with one of the DynamoDB attributes are stored and loaded
                // in this stub, unlike the SDK's DynamoDBContext, which maps every public property
                // unless it is marked to be ignored.
                Properties = type.GetProperties().Where(p => p.IsDefined(typeof(DynamoDBPropertyAttribute), true)).ToList();
                Hash = Properties.FirstOrDefault(p => p.IsDefined(typeof(DynamoDBHashKeyAttribute), true));
                Range = Properties.FirstOrDefault(p => p.IsDefined(typeof(DynamoDBRangeKeyAttribute), true));
                if (Hash == null) throw new InvalidOperationException("Type " + type.Name + " has no hash key");
            }
        }

        private static AttributeValue ToAttribute(object value)
        {
            if (value == null) return null;
            if (value is string) return new AttributeValue { S = (string)value };
            if (value is bool) return new AttributeValue { N = (bool)value ? "1" : "0" };
            if (value is DateTime)
                return new AttributeValue { S = ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd\\THH:mm:ss.fff\\Z", CultureInfo.InvariantCulture) };
            if (value is IDictionary)
            {
                var m = new AttributeValue();
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    var v = ToAttribute(e.Value);
                    if (v != null) m.M[e.Key.ToString()] = v;
                }
                return m;
            }
            if (value is IConvertible && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal)
                return new AttributeValue { N = Convert.ToString(value, CultureInfo.InvariantCulture) };
            // Lists, sets and other collections that are not dictionaries end here as unsupported
            // in this stub, unlike the SDK, which converts them into list or set attributes.
            throw new InvalidOperationException("Type " + value.GetType().Name + " is not supported");
        }

        private static object FromAttribute(AttributeValue v, Type type)
        {
            if (type == typeof(string)) return v.S;
            if (type == typeof(bool)) return v.N != "0";
            if (type == typeof(DateTime)) return DateTime.Parse(v.S, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime();
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var d = (IDictionary)Activator.CreateInstance(type);
                var valueType = type.GetGenericArguments()[1];
                foreach (var kv in v.M) d[kv.Key] = FromAttribute(kv.Value, valueType);
                return d;
            }
            return Convert.ChangeType(decimal.Parse(v.N, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
        }
    }
}
