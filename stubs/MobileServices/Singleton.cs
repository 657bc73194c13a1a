// Stand-in for the mobile-services library's singleton pattern: a plain C# lazy singleton.
namespace SA.Common.Pattern {
    public abstract class Singleton<T> where T : new() {
        static T instance;
        public static T Instance {
            get {
                if (instance == null) instance = new T();
                return instance;
            }
        }
    }
}
