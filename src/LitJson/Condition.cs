/*
 * Internal enum naming five contexts: in an array, in an object, not a property, a property, and a
 * value.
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
