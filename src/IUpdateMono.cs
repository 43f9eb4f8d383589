/*
 * Per-frame hooks for fixed, normal and late update, plus a check for whether the object is
 * enabled.
 */
using UnityEngine;

public interface IUpdateMono
{
    void FixedUpdateDo();
    void UpdateDo();
    void LateUpdateDo();
    bool IsEnable();
}
