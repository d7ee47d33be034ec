// Stand-in for the AWS SDK for Unity's DynamoDB low-level API (Amazon.DynamoDBv2, .Model) and for the tables
// behind it: in-memory tables shared by every client (DynamoDBTables; Reset empties them). QueryAsync answers
// at once through the callback, as DynamoDB would: the items whose key attributes meet the KeyConditions (EQ on
// the hash key; on an index, the hash and range keys are the attributes the KeyConditions name), in the order
// of the range key (ScanIndexForward), from after ExclusiveStartKey, at most Limit of them evaluated, then
// QueryFilter applied; LastEvaluatedKey is set when Limit stopped the query. The response's ContentLength
// and ConsumedCapacity are not figured.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2.Model
{
    public class AttributeValue
    {
        public string S { get; set; }
        public string N { get; set; }
        public List<string> SS { get; set; } = new List<string>();
        public List<string> NS { get; set; } = new List<string>();
        public Dictionary<string, AttributeValue> M { get; set; } = new Dictionary<string, AttributeValue>();
    }

    public class Condition
    {
        public string ComparisonOperator { get; set; }
        public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
    }

    public class ConsumedCapacity
    {
        public double CapacityUnits { get; set; }
    }

    public class QueryRequest
    {
        public string TableName { get; set; }
        public string IndexName { get; set; }
        public Dictionary<string, Condition> KeyConditions { get; set; } = new Dictionary<string, Condition>();
        public Dictionary<string, Condition> QueryFilter { get; set; } = new Dictionary<string, Condition>();
        public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; } = new Dictionary<string, AttributeValue>();
        public int Limit { get; set; }
        public bool ScanIndexForward { get; set; } = true;
        public ReturnConsumedCapacity ReturnConsumedCapacity { get; set; }
    }

    public class QueryResponse
    {
        public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
        public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; } = new Dictionary<string, AttributeValue>();
        public int Count { get; set; }
        public int ScannedCount { get; set; }
        public ConsumedCapacity ConsumedCapacity { get; set; }
        public long ContentLength { get; set; }
    }
}

namespace Amazon.DynamoDBv2
{
    public class ComparisonOperator
    {
        public static readonly ComparisonOperator EQ = new ComparisonOperator("EQ");
        public static readonly ComparisonOperator GT = new ComparisonOperator("GT");
        public static readonly ComparisonOperator BETWEEN = new ComparisonOperator("BETWEEN");

        public string Value { get; private set; }
        public ComparisonOperator(string value) { Value = value; }
        public override string ToString() { return Value; }
    }

    public class ReturnConsumedCapacity
    {
        public static implicit operator ReturnConsumedCapacity(string value) { return new ReturnConsumedCapacity(); }
    }

    public class AmazonDynamoDBException : Exception
    {
        public AmazonDynamoDBException(string message) : base(message) { }
    }

    public interface IAmazonDynamoDB
    {
        void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback);
    }

    public class AmazonDynamoDBClient : IAmazonDynamoDB
    {
        public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region) { }

        public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback)
        {
            var result = new AmazonServiceResult<QueryRequest, QueryResponse> { Request = request };
            try { result.Response = DynamoDBTables.Query(request); }
            catch (AmazonDynamoDBException e) { result.Exception = e; }
            if (callback != null) callback(result);
        }
    }

    /// <summary>The tables: each keeps the key schema its items were saved with (hash and range key names).</summary>
    public static class DynamoDBTables
    {
        internal class Table
        {
            public string HashKey, RangeKey;
            public readonly List<Dictionary<string, AttributeValue>> Items = new List<Dictionary<string, AttributeValue>>();
        }

        /// <summary>The tables are AWS's, not the device's, so they outlive a relaunch of the game: the host's reset
        /// puts the program's static collections back, and leaves this holder as it is.</summary>
        private sealed class Store { public readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>(); }
        private static readonly Store sStore = new Store();
        private static Dictionary<string, Table> sTables { get { return sStore.Tables; } }

        public static void Reset() { sTables.Clear(); }

        /// <summary>Tables exist in AWS before the game runs: one not yet written is there and empty.</summary>
        internal static Table Get(string tableName)
        {
            Table t;
            if (!sTables.TryGetValue(tableName, out t)) sTables[tableName] = t = new Table();
            return t;
        }

        /// <summary>Writes an item, replacing the item with the same primary key.</summary>
        internal static void Put(string tableName, string hashKey, string rangeKey, Dictionary<string, AttributeValue> item)
        {
            var t = Get(tableName);
            t.HashKey = hashKey;
            t.RangeKey = rangeKey;
            t.Items.RemoveAll(i => SameKey(t, i, item));
            t.Items.Add(item);
        }

        internal static Dictionary<string, AttributeValue> Find(string tableName, Dictionary<string, AttributeValue> key)
        {
            var t = Get(tableName);
            return t.Items.FirstOrDefault(i => key.All(k => i.ContainsKey(k.Key) && Compare(i[k.Key], k.Value) == 0));
        }

        internal static QueryResponse Query(QueryRequest r)
        {
            var t = Get(r.TableName);
            var conditions = r.KeyConditions ?? new Dictionary<string, Condition>();
            string hash = conditions.Where(c => c.Value.ComparisonOperator == "EQ").Select(c => c.Key).FirstOrDefault();
            if (hash == null) throw new AmazonDynamoDBException("Query condition missed key schema element");
            string range = r.IndexName == null ? t.RangeKey : conditions.Keys.FirstOrDefault(k => k != hash);
            // The order: range key, then the table's primary key, so that items with equal range values keep one order.
            var order = new List<string>();
            foreach (var k in new[] { range, t.HashKey, t.RangeKey }) if (k != null && !order.Contains(k)) order.Add(k);
            int dir = r.ScanIndexForward ? 1 : -1;
            Comparison<Dictionary<string, AttributeValue>> compare = (a, b) =>
            {
                foreach (var k in order) { int c = Compare(a[k], b[k]); if (c != 0) return dir * c; }
                return 0;
            };

            var found = t.Items.Where(i => conditions.All(c => Meets(i, c.Key, c.Value))).ToList();
            found.Sort(compare);
            var start = r.ExclusiveStartKey;
            if (start != null && start.Count > 0)
            {
                if (order.Any(k => !start.ContainsKey(k))) throw new AmazonDynamoDBException("The provided starting key is invalid");
                found = found.Where(i => compare(i, start) > 0).ToList();
            }
            var evaluated = r.Limit > 0 ? found.Take(r.Limit).ToList() : found;
            var filter = r.QueryFilter ?? new Dictionary<string, Condition>();

            var response = new QueryResponse { ScannedCount = evaluated.Count };
            foreach (var i in evaluated)
                if (filter.All(c => Meets(i, c.Key, c.Value))) response.Items.Add(new Dictionary<string, AttributeValue>(i));
            response.Count = response.Items.Count;
            if (r.Limit > 0 && evaluated.Count == r.Limit)
                foreach (var k in order.Concat(new[] { hash })) response.LastEvaluatedKey[k] = evaluated[evaluated.Count - 1][k];
            return response;
        }

        private static bool Meets(Dictionary<string, AttributeValue> item, string name, Condition c)
        {
            AttributeValue v;
            if (!item.TryGetValue(name, out v)) return false;
            var args = c.AttributeValueList;
            switch (c.ComparisonOperator)
            {
                case "EQ": return Compare(v, args[0]) == 0;
                case "GT": return Compare(v, args[0]) > 0;
                case "BETWEEN": return Compare(v, args[0]) >= 0 && Compare(v, args[1]) <= 0;
                default: throw new AmazonDynamoDBException("Unsupported operator " + c.ComparisonOperator);
            }
        }

        /// <summary>Numbers compare by value, strings ordinally; a number and a string never match.</summary>
        private static int Compare(AttributeValue a, AttributeValue b)
        {
            if (a.N != null && b.N != null)
                return decimal.Parse(a.N, NumberStyles.Float, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(b.N, NumberStyles.Float, CultureInfo.InvariantCulture));
            if (a.S != null && b.S != null) return string.CompareOrdinal(a.S, b.S);
            return a.N != null ? -2 : 2;
        }

        private static bool SameKey(Table t, Dictionary<string, AttributeValue> a, Dictionary<string, AttributeValue> b)
        {
            return Compare(a[t.HashKey], b[t.HashKey]) == 0 && (t.RangeKey == null || Compare(a[t.RangeKey], b[t.RangeKey]) == 0);
        }
    }
}
