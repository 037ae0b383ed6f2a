/*
 * Scene-wide holder that exposes, through a static instance, pools of LetterBox and LetterCell
 * built in Awake from the inspector prefabs. Deinitialize only empties the pool stacks and does
 * not destroy the pooled objects.
 */
namespace CrossChallenge
{
    public class MonoUtil : UnityEngine.MonoBehaviour
    {
        public static MonoUtil instance;
        public LetterBox letterBox;
        public LetterCell letterCell;
        
        public ObjectPooler<LetterBox> boxPooler;
        public ObjectPooler<LetterCell> cellPooler;
        
        void Awake()
        {
            instance = this;
            
            boxPooler = new ObjectPooler<LetterBox>(new MonoBuilder<LetterBox>(letterBox));
            cellPooler = new ObjectPooler<LetterCell>(new MonoBuilder<LetterCell>(letterCell));
        }
        
        public void Deinitialize()
        {
            boxPooler.Dispose();
            boxPooler = null;
            
            cellPooler.Dispose();
            cellPooler = null;

            instance = null;
        }
    }
}
