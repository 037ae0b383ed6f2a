public enum WordState
{
    CORRECT_ANSWER,     // 答对了！
    WRONG_ANSWER,       // 答错了
    ILLEGAL_WORD,       // 非法
}
