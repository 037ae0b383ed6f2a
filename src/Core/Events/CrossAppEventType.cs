/*
 * Lists the event types for the cross-app event system: answer checks, letter selection and wipe
 * operations, game lifecycle, shuffle and hints, currency, rewards, dialogs and guide progress.
 */
namespace Core.Events
{
    public enum CrossAppEventType
    {
        EnterLevel,

        CollectWord,
        CHECK_ANSWER,

        RECOGNIZE_STATE_CHANGED,
        REQUEST_CANCEL_OPERATION,
        CLEAR_LETTER_SELECTION_STATE,

        WIPE_OPERATION_BEGAN,
        WIPE_OPERATION_CANCELED,
        WIPE_OPERATION_ENDED,
        WIPE_OPERATION_TRUE,
        WIPE_OPERATION_WRONG,

        LETTER_MOVE_OVER,
        CHANGE_LETTER_STATE,
        CHANGE_WORDPREVIEW_INDEXES,

        GAME_WILL_FINISH,
        CHECK_ANSWER_FAILED,
        GAME_IS_READY,
        GAME_DID_FINISH,

        REQUEST_SHUFFLE,
        SHOW_HINT,
        CLEAR_DIALOG_CLOSED,

        CurrencyCountChanged,
        ExtraRewardCollected,
        ClickGroupEntry,
        ClickLevelEntry,

        PlayHidePanAnim,

        DialogOpened,
        DialogCleared,

        GUIDE_PROGRESS,

        /// <summary>
        /// Members take implicit values counting from 0, so MaxCount is 29, the number of members
        /// above it, and inserting a member earlier shifts every later value.
        /// </summary>
        MaxCount,
    }
}
