/*
 * Serializable condition component whose check_condition always returns true.
 */
using UnityEngine;
using System;

[Serializable]
public class BaseCondition : MonoBehaviour {
    public bool check_condition()
    {
        return true;
    }
}
