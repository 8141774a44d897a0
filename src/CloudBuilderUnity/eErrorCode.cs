/*
 * Result code that the native library passes as the first argument of every callback. Zero means
 * the call succeeded; any other value is a failure whose details are in the JSON result.
 */
namespace CloudBuilderUnity
{
	public enum eErrorCode
	{
		NoError = 0,
	}
}
