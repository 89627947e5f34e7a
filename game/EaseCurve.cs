/*
 * Exponential easing curves built on exp(-5·t), each mapping a progress value to a float; the
 * in-out and out-in variants join two half curves at t = 0.5.
 */
using System;
using UnityEngine;

/// <summary>
/// 簡易イージング定義
/// </summary>
public class EaseCurve {

    /// <summary>
    /// Expoイージングアウト
    /// </summary>
    public static float ExpOut(float _val) {
        // Worked values: 0 gives 0, and 1 gives 1 - e^-5, about 0.9933.
        return 1 - (float)(Math.Exp(stf_exp * _val));
    }

    /// <summary>
    /// Expoイージングイン
    /// </summary>
    public static float ExpIn(float _val) {
        return (float)(Math.Exp(stf_exp * (1 - _val)));
    }

    /// <summary>
    /// Expoイージングインアウト
    /// </summary>
    public static float ExpInOut(float _val) {
        // Doubling maps each half of the range onto [0,1] for the branches below; at 0.5 both
        // branches give 0.5.
        _val *= 2;

        if (_val <= 1) {
            return ((float)(Math.Exp(stf_exp * (1.0 - _val))) * 0.5f);
        }
        else {
            return (0.5f + (1 - ((float)(Math.Exp(stf_exp * ((_val) - 1))))) * 0.5f);
        }
    }

    /// <summary>
    /// Expoイージングアウトイン
    /// </summary>
    public static float ExpOutIn(float _val) {
        _val *= 2;

        if (_val <= 1) {
            return ((1 - (float)(Math.Exp(stf_exp * (_val)))) * 0.5f);
        }
        else {
            return (0.5f + ((float)Math.Exp(stf_exp * ((2) - _val))) * 0.5f);
        }
    }

    /// <summary>
    /// A larger negative magnitude makes the curves steeper and moves their ends closer to 0 and 1.
    /// </summary>
    private static float stf_exp = -5.0f;
}
