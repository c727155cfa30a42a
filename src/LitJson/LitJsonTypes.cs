using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;

namespace LitJson {
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    /// <summary>
    /// The non-generic forms work on object and stay internal; the public generic forms give
    /// callers typed versions.
    /// </summary>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();

    /// <summary>
    /// Common surface for a JSON value: type checks, typed getters and setters, plus list access
    /// for arrays and ordered-dictionary access for objects.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    /// <summary>
    /// A token is what the reader reports at each step; JsonType below is the kind of a stored
    /// value and so has no start or end markers.
    /// </summary>
    public enum JsonToken {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }

    public enum JsonType {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    internal enum ParserToken {
        /// <summary>
        /// Starts just above the largest char value, 65535, so these tokens and single characters
        /// can share one int range without clashing.
        /// </summary>
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon
    }

    /// <summary>
    /// One mapped member: IsField tells whether Info is a field or a property, and Type is the type
    /// of its value.
    /// </summary>
    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}
