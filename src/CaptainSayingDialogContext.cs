/*
 * Carries the lines a character speaks in order, along with an optional callback. The three
 * constructors all end in the same Items array: the string forms wrap each message with one shared
 * isWord flag, and the last form takes ready-made items.
 */
using System;

public class CaptainSayingDialogContext : DialogContext
{
    public CaptainSayingItem[] Items { get; private set; }

    public Action Callback { get; private set; }

    public CaptainSayingDialogContext(string[] messages, Action callback = null, bool isWord = false,
        MessageTracking from = null) : base(from)
    {
        Callback = callback;

        // One item per message, in the same order. A null messages array throws at
        // messages.Length.
        Items = new CaptainSayingItem[messages.Length];
        for (int i = 0; i < messages.Length; i++)
        {
            Items[i] = new CaptainSayingItem(messages[i], isWord);
        }
    }

    public CaptainSayingDialogContext(string message, Action callback = null, bool isWord = false,
        MessageTracking from = null) : base(from)
    {
        Callback = callback;

        Items = new CaptainSayingItem[] {new CaptainSayingItem(message, isWord)};
    }

    public CaptainSayingDialogContext(CaptainSayingItem[] items, Action callback = null, MessageTracking from = null)
        : base(from)
    {
        Callback = callback;

        // The caller's array is stored by reference, so later changes to it show up in Items.
        Items = items;
    }
}
