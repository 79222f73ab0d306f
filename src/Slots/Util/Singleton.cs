namespace Slots.Util
{
    /// <summary>
    /// One lazily made instance of T, shared by everything that asks for it.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}
