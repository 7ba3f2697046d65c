/*
 * Declares an interface with two parameterless void methods, Entry and Out.
 */
namespace Peltevex.Scenes.Result.Page
{
    public interface IAnim
    {
        void Entry();
        void Out();
    }
}
