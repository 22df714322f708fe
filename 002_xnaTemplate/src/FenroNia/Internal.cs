/*
 * Holds the single shared Manager that forms register with.
 */
namespace FenroNia
{
    public class Internal
    {
        public static Manager Manager;
    }
}
