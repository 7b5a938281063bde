/*
 * Delegates that turn an input, untyped or typed as TJson, into another value.
 */
namespace LitJson
{
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
}
