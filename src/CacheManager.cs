/*
 * Finds a dialog prefab in the serialized dialogs array whose object name equals dialogName.
 */
using UnityEngine;

public class CacheManager : MonoSingleton<CacheManager>
{
	[SerializeField]
	private DialogBase[] dialogs;

	public DialogBase GetDialogPrefab(string dialogName)
	{
        return CollectionHelper.Find<DialogBase>(this.dialogs, (DialogBase x) => x.name == dialogName);
	}
}
