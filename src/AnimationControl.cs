/*
 * Plays Animator clips by short state names and reports the current state when asked. Awake builds
 * a map from the last underscore-separated part of each clip name to the full clip name; the Play
 * overloads resolve a name or an index through that map and restart the clip, and OnFinish passes
 * the last played state to FinishAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class AnimationControl : MonoBehaviour
{
    /// <summary>
    /// Starts as "Idle", and only the Play overloads change it, so after Stop, OnFinish still
    /// reports the last played state.
    /// </summary>
    private string _currentState;
    private Dictionary<string, string> _stateList;
    private Animator _animator;
    public Action<string> FinishAction;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        _currentState = "Idle";
        _stateList    = new Dictionary<string, string>();
        _animator     = GetComponent<Animator>();
        CreateStateList();
    }

    private void CreateStateList()
    {
        var clipNumber = _animator.runtimeAnimatorController.animationClips.Length;
        for (var i = 0; i < clipNumber; i++)
        {
            var clipName = _animator.runtimeAnimatorController.animationClips[i].name;
            var splitKey = clipName.Split('_');
            // The key is the part after the last '_', so "Hero_Run" becomes "Run"; when two clips
            // share that part, the first one listed is kept and the other is unreachable by name.
            if (splitKey.Length < 1 || _stateList.ContainsKey(splitKey[splitKey.Length - 1])) continue;
            _stateList.Add(splitKey[splitKey.Length - 1], clipName);
        }
    }

    public void Stop()
    {
        _animator.StopPlayback();
        if (_stateList.ContainsKey("Idle"))
            _animator.Play(_stateList["Idle"], -1, 0);
    }

    public void Play(string playState)
    {
        if (!_stateList.ContainsKey(playState))
            return;
        _currentState = playState;
        _animator.StopPlayback();
        // Layer -1 with normalized time 0 restarts the clip from its start even when it is already
        // playing.
        _animator.Play(_stateList[playState], -1, 0);
    }

    public void Play(int clipIndex)
    {
        if (clipIndex < 0 || _stateList.Count <= clipIndex)
        {
            Debug.LogError("Cannot Find Clip in " + gameObject.name);
            return;
        }

        // The index follows the map's key enumeration order, copied into a new list on each use.
        _currentState = _stateList.Keys.ToList()[clipIndex];
        _animator.StopPlayback();
        _animator.Play(_stateList[_stateList.Keys.ToList()[clipIndex]], -1, 0);
    }

    public void OnFinish()
    {
        if (FinishAction != null)
            FinishAction(_currentState);
    }
}
