// Stand-in for Stan's Assets Android Native (SA.Common.Pattern.Singleton<T>): the plug-in's managers live on a
// GameObject made on first use and kept across scenes; it is made again if it was destroyed.
namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
    {
        static T instance;
        static bool made;

        public static T Instance
        {
            get
            {
                if ((UnityEngine.Object)instance == null)
                {
                    var go = new UnityEngine.GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                    made = true;
                }
                return instance;
            }
        }

        /// <summary>True once the instance that was made has been destroyed (scene teardown, quit).</summary>
        public static bool IsDestroyed => made && (UnityEngine.Object)instance == null;
    }
}
