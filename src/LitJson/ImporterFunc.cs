/*
 * Delegates that convert a JSON input value into a target value.
 */
namespace LitJson {

	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
