/*
 * Builder steps for a FieldSelectWindow, with GetWindow returning the built window.
 */
using UnityEngine;

namespace MobBook
{
    public interface IFieldSelectWindowBuilder
    {
        void CreateWindow();
        void SetFieldBarCommand();
        void SetBackButtonCommand();
        void SetFields();
        FieldSelectWindow GetWindow();
    }
}
