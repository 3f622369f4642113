/*
 * Revealer contract: validity check, position, radius, update by milliseconds, and release.
 */
using UnityEngine;
public interface IFOWRevealer
{
    bool IsValid();
    Vector3 GetPosition();
    float GetRadius();
    
    void Update(int deltaMS);
    void Release();
}
