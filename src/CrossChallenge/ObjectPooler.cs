using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace CrossChallenge
{
    public class ObjectPooler<T> : IDisposable where T : class
    {
        // builder
        protected IObjectBuilder<T> builder;
        
        // pooler data
        protected Stack<T> pooler = new Stack<T>();
       
        // initializer
        public ObjectPooler(IObjectBuilder<T> builder)
        {
            this.builder = builder;
        }
        
        // get one item from pool
        public virtual T Get()
        {
            T item;
           
            // if pool contains an item
            if (pooler.Count > 0)
            {
                // then get it
                item = pooler.Pop();
            }
            else
            {
                // else create one
                item = builder.BuildItem();
            }
            
            // reset it
            builder.ResetItem(item);
            
            return item;
        }
        
        // recycle one item and put it back to the pool
        public virtual void Put(T item)
        {
            builder.RecycleItem(item);
            pooler.Push(item);
        }
        
        // clear pool
        public virtual void Clear()
        {
            pooler.Clear();
        }
        
        public virtual void Dispose()
        {
            Clear();
            
            pooler = null;
            builder = null;
        }
    }
}
