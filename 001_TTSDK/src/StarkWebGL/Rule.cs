/*
 * Pairs a regular-expression pattern with its replacement string.
 */
namespace StarkWebGL
{
    public class Rule
    {
        public string oldStrRegex;
        public string newStr;
    }
}
