/*
 * Declares the JSON value kinds and the delegate and metadata types that LitJson uses for custom
 * importers, exporters and wrapper factories.
 */
using System;

namespace LitJson
{
    // Json type enumeration
    public enum JsonType
    {
        /// <summary>
        /// None is 0, so a default JsonType means no value kind has been set.
        /// </summary>
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Single,
        Double,
        Boolean
    }

    // Delegates
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    /// <summary>
    /// These internal forms take and return object, unlike the public generic delegates above.
    /// </summary>
    delegate void ExporterFunc(object obj, JsonWriter writer);
    delegate object ImporterFunc(object input);

    struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public System.Type Type;
    }

    enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
