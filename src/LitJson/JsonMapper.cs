/*
 * Import and export delegates, either typed and public or object-based and internal.
 */
namespace LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	internal delegate object ImporterFunc (object input);

	internal delegate void ExporterFunc (object obj, JsonWriter writer);
}
