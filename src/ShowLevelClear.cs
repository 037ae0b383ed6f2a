/*
 * Init must run first; it stores the cleared level and the animation dialog. ShowLevelClearDialog
 * then closes that dialog and stacks the level-clear dialog, passing whether this was the last
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowLevelClear : MonoBehaviour
{
    int currentLevel;
    NextAnimationDialog nextAnimationDialog;
    public void Init(int  level, NextAnimationDialog dialog)
    {
        currentLevel = level;
        nextAnimationDialog = dialog;
    }

    void ShowLevelClearDialog()
    {
        nextAnimationDialog.OnClose();
        LevelClearDialogContext context = new LevelClearDialogContext(currentLevel, GameData.IsLastLevel(currentLevel),
            null, null, null);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
    }
}
