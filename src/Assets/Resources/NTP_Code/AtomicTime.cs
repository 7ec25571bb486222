/*
 * Declares a callback type that takes one DateTime and returns nothing.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;


public delegate void ServerTimeInitializer(DateTime time);
