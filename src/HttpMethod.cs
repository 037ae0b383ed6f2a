/*
 * Request verbs Get, Post and Put; Get is 0, the default.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Random=UnityEngine.Random;
using UnityEngine.Networking;
using System.Security.Cryptography;

public enum HttpMethod
{
    Get,
    Post,
    Put,
}
