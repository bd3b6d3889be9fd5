/*
 * Passes the device's back key to the most recently added handler. Popups add theirs when they
 * open and remove it when they close, so the back key always reaches the topmost one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX
{
    public class AndroidKeyMgr : Singleton<AndroidKeyMgr>
    {
        private readonly List<Action> mBackKeyEvents = new List<Action>();

        public void AddBackKeyEvent(Action _event)
        {
            mBackKeyEvents.Add(_event);
        }

        public void RemoveBackKeyEvent(Action _event)
        {
            mBackKeyEvents.Remove(_event);
        }

        public void Clear()
        {
            mBackKeyEvents.Clear();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && mBackKeyEvents.Count > 0)
            {
                mBackKeyEvents[mBackKeyEvents.Count - 1]();
            }
        }
    }
}
