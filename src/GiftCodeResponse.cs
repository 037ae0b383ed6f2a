/*
 * Holds the result of a gift code request: a status, a message and a diamond count.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;

public class GiftCodeResponse
{
    public enum Status
    {
        Ok,
        NoCode,
        Invalid,
        Failed,
        Expired,
        Unknown,
    }

    public GiftCodeResponse.Status status;
    public string message;
    public int diamond;
}
