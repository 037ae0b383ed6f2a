using UnityEngine;

namespace CrossChallenge
{
    public class MonoBuilder<T> : IObjectBuilder<T> where T : MonoBehaviour
    {
        protected T gameObject;

        public MonoBuilder(T gameObject)
        {
            this.gameObject = gameObject;
        }

        public T BuildItem()
        {
            return Object.Instantiate(gameObject);
        }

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
        protected GameObject gameObject;
        
        public MonoGameObjectBuilder(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
        public GameObject BuildItem()
        {
            return Object.Instantiate(gameObject);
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
