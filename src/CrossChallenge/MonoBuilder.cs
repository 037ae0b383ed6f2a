/*
 * Builders that let ObjectPooler clone a prefab, either any MonoBehaviour type or a plain
 * GameObject, using the active flag to mark items as in use or pooled.
 */
using UnityEngine;

namespace CrossChallenge
{
    public class MonoBuilder<T> : IObjectBuilder<T> where T : MonoBehaviour
    {
        protected T prefab;

        public MonoBuilder(T prefab)
        {
            this.prefab = prefab;
        }

        public T BuildItem()
        {
            // The clone has no parent, so the caller must parent it.
            return Object.Instantiate(prefab);
        }

        /// <summary>
        /// ObjectPooler.Get calls this for new and reused items alike.
        /// </summary>
        public void ResetItem(T item)
        {
            item.gameObject.SetActive(true);
        }

        public void RecycleItem(T item)
        {
            item.gameObject.SetActive(false);
        }
    }

    public class MonoGameObjectBuilder : IObjectBuilder<GameObject>
    {
        protected GameObject prefab;
        
        public MonoGameObjectBuilder(GameObject prefab)
        {
            this.prefab = prefab;
        }
        public GameObject BuildItem()
        {
            return Object.Instantiate(prefab);
        }

        public void ResetItem(GameObject item)
        {
            item.SetActive(true);
        }

        public void RecycleItem(GameObject item)
        {
            item.SetActive(false);
        }
    }
}
