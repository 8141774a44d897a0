/*
 * Turns a raw HTML string into a filtered string.
 */
namespace TELVOVIO.Engine
{
    public interface IHTMLFilter
    {
        string filterHtml(string rawHtml);
    }
}
