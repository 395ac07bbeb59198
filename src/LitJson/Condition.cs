/*
 * Parser context states that track whether the reader is inside an array, an object, or at a
 * property or value.
 */
namespace LitJson {
    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
