/*
 * Shows an idle hint on levels 5 to 20. After SetData supplies a level, Update counts how long the
 * word previewer has stayed empty with no press. When that wait runs out, CheckStatus gathers the
 * letter boxes that are not gray and looks for an unfound extra word for this level that they
 * spell. It then asks the operating zone to animate those boxes. The hint stays in the UseAnswer
 * state until Reset, which a press triggers, stops the animation and restarts the count.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WordOperationAnswerGuide : MonoBehaviour
{
    [SerializeField] OperatingZone operatingZone;
    [SerializeField] WordPreviewer wordPreviewer;

    public bool CanShow { get; set; }
    float accumulatedTime;
    /// <summary>
    /// None while counting; UseAnswer once a hint animation has started, which stops Update from
    /// searching again until Reset.
    /// </summary>
    State currentState;
    bool isForce;

    LetterBox currentBox;
    int currentLevel;
    LevelVO currentLevelVo;

    ExtraWordGuideVOList extraWordList;
    List<ExtraWords> extraWords;
    List<Sequence> guideAnim = new List<Sequence>();
    List<LetterBox> boxes;
    /// <summary>
    /// Letter boxes picked for the current hint and handed to the operating zone.
    /// </summary>
    List<LetterBox> boxesAnswer;
    void Awake()
    {
        extraWordList = Resources.Load<ExtraWordGuideVOList>("Levels/ExtraWordGuide");
    }
    void OnDestroy()
    {
        ClearAllGuide();
        extraWordList = null;
    }
    public void Dispose()
    {
        CanShow = false;
        isForce = false;
        ClearAllGuide();
        currentLevelVo = null;
    }
    public void Reset()
    {
        // Stops the hint animation only when one is running; the timer, CanShow and isForce are
        // reset either way.
        if (currentState == State.UseAnswer)
        {
            ClearAllGuide();
            currentState = State.None;
            operatingZone.StopCorrectAnswerLeaveUnusedAnim();
        }

        accumulatedTime = 0;
        CanShow = true;
        isForce = false;
    }

    public void SetData(LevelVO levelVo)
    {
        currentLevelVo= levelVo;
        currentLevel = GameData.CurrentLevel;
        SetExtraWords(currentLevel);
    }
    void SetExtraWords(int level) 
    {
        // Each extra word starts unfound and included; a level entry with no words leaves an empty
        // list, so no extra-word hint appears.
        ExtraWordGuideVO goalVO= extraWordList.ExtraWordGuides.Find(x=>x.Level==level);
        extraWords = new List<ExtraWords>();
        if (goalVO!=null)
        {
            if (CollectionHelper.IsNullOrEmpty(goalVO.ExtraWords))
            {
                return;
            }
            foreach (var item in goalVO.ExtraWords)
            {
                ExtraWords words = new ExtraWords();
                words.words = item;
                words.isFinded = false;
                words.isIncluded = true;
                extraWords.Add(words);
            }
        }
    }
    void Update()
    {
        // Forced mode skips the CanShow, level-range and dynamic-answer checks, but a level must
        // still be set.
        if (currentLevelVo == null|| (!isForce && (!CanShow || currentLevel < 5 || currentLevel > 20 || UserStrategy.IsDnyamicAnswer(currentLevel))))
        {
            return;
        }

        // Levels that carry a hint string get no idle hint from this code.
        if (!string.IsNullOrEmpty(currentLevelVo.Hint))
        {
            return;
        }

        // The timer runs only while no letters have been entered in the previewer.
        if (wordPreviewer.CurrentLetterIndex != 0)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            accumulatedTime = 0;
            isForce = false;
            Reset();
        }
        if (Input.GetMouseButtonUp(0))
        {
            accumulatedTime = 0;
            isForce = false;
        }
        // Example: level 8 waits 5 seconds and level 15 waits 10.
        int seconds = currentLevel <= 13 ? 5 : 10;
        // 计时
        if (accumulatedTime < seconds)
        {
            accumulatedTime += Time.deltaTime;
            return;
        }
        // If no word is found, the state stays None and the search repeats every frame until a
        // press restarts the timer.
        if (currentState == State.None)
        {
            CheckStatus();
        }
    }
    void CheckStatus()
    {
        // 已经处于用答案后不在改变状态
        if (currentState != State.UseAnswer)
        {
            GetGuideBox();
            if (CollectionHelper.IsNullOrEmpty(boxesAnswer))
            {
                return;
            }        
  
            operatingZone.CorrectAnswerLeaveUnusedAnim(boxesAnswer);
            currentState = State.UseAnswer;
        }
    }
    void GetGuideBox()
    {
        boxes = new List<LetterBox>();
        foreach (var item in operatingZone.letterBoxes)
        {
            // Gray boxes are left out, so only letters still in play can form a hint.
            if (item.LetterInfo.state!= ColorState.GRAY)
            {
                boxes.Add(item);
            }
        }
        IsContainExtraWordsBox();
    }
    void GetAnswerWordsBox()
    {
        // For each answer letter, every box with that letter is added, so a letter that repeats in
        // the answer adds its boxes more than once.
        boxesAnswer = new List<LetterBox>();
        string answer = currentLevelVo.Answer;
        for (int j = 0; j < answer.Length; j++)
        {
            char c = answer[j];
            foreach (var item in boxes)
            {
                if (item.LetterInfo.Letter.Equals( c))
                {
                    boxesAnswer.Add(item);
                }
            }  
        }   
    }
    bool IsContainExtraWordsBox()
    {
        boxesAnswer = new List<LetterBox>();
        if (CollectionHelper.IsNullOrEmpty(extraWords))
        {
            return false;
        }
        
        foreach (var item in extraWords)
        {
            if (item.isFinded==false&&item.isIncluded==true)
            {
                string answer = item.words;
                // For each letter of the word, every box with that letter is added. The word
                // qualifies only when the count equals its length, so a letter held by two boxes
                // or missing from the board rejects it. Example: CAT over boxes C, A, T and R
                // gives 3, which matches its length.
                for (int j = 0; j < answer.Length; j++)
                {
                    char c = answer[j];
                    boxes.ForEach(x =>
                    {
                        if (x.LetterInfo.Letter == c)
                        {
                            boxesAnswer.Add(x);
                        }
                    });
                }
                // A word is also rejected when the number of boxes that are not gray equals the
                // answer length.
                if (boxesAnswer.Count == item.LengthOfWord && boxes.Count != currentLevelVo.Answer.Length)
                {
                    item.isFinded = true;
                    break;
                }
                else
                {
                    // A rejected word is flagged so later searches skip it until SetData rebuilds
                    // the list; found words are skipped the same way.
                    item.isIncluded = false;
                    boxesAnswer.Clear();
                }               
            }
        }
        if (boxesAnswer.Count>0)
        {
            return true;
        }
        return false;
    }
    void ClearAllGuide()
    {
        foreach (var item in guideAnim)
        {
            item.Kill();
        }
        guideAnim.Clear();
    }
    enum State
    {
        None,
        UseAnswer
    }
}
/// <summary>
/// Per-level state for one extra word: its text, whether it has already been used as a hint, and
/// whether it still qualifies.
/// </summary>
public class ExtraWords
{
    public string words;
    public int LengthOfWord
    {
        get
        {
            // Null or empty text gives a length of 0.
            if (!string.IsNullOrEmpty(words))
            {
                return words.Length;
            }
            else
            {
                return 0;
            }
        }
    }
    public bool isFinded;
    //检索到的单词字母全部包含在本单词中
    public bool isIncluded=true;
}
