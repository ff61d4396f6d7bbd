/*
 * Declares a contract with one parameterless method for touch listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public interface ITouchListener
{
    void ListenForTouch();
}
