/*
 * Internal states of a JSON writer: inside an array, an object or a property.
 */
namespace LitJson
{
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
