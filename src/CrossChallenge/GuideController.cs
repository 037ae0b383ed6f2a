/*
 * Passes lifecycle and display calls to the Guide components in the guides array, selecting them
 * by GuideType.
 */
using UnityEngine;

namespace CrossChallenge
{
    public class GuideController : MonoSingleton<GuideController>
    {
        public Guide[] guides;
        /// <summary>
        /// A null guides array makes this throw; only IsShowing checks for null.
        /// </summary>
        public void Initialize()
        {
            foreach(var g in guides)
            {
                g.Initialize();
            }
        }
        public void Deinitialize()
        {
            foreach (var g in guides)
            {
                g.Deinitialize();
            }
        }
        /// <summary>
        /// Every guide with a matching type is shown, not just the first one.
        /// </summary>
        public void Show(GuideType type, GuideContext context = null)
        {
            UpdateList();
            foreach (var g in guides)
            {
                if (g.Type == type)
                {
                    g.Show(context);
                }
            }
        }
        public void Done(GuideType type)
        {
            UpdateList();
            foreach (var g in guides)
            {
                if (g.Type == type)
                {
                    g.Done();
                }
            }
        }
        /// <summary>
        /// Answers for the first guide of the given type only; with no match or no array it returns
        /// false.
        /// </summary>
        public bool IsShowing(GuideType type)
        {
            if (guides != null){
                foreach (var g in guides)
                {
                    if (g.Type == type)
                    {
                        return g.IsShowing();
                    }
                }
            }
            return false;
        }
        void UpdateList()
        {
        }
    }
}
