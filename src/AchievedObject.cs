/*
 * A serializable record that pairs an integer id with an achieved flag. The private fields carry
 * SerializeField so Unity stores them. The empty constructor allows an instance to be created
 * before either value is assigned.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class AchievedObject
    {
        [SerializeField] private int id;
        [SerializeField] private bool achieved;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public bool Achieved
        {
            get { return achieved; }
            set { achieved = value; }
        }

        public AchievedObject(){ }

        public AchievedObject(int id, bool achieved)
        {
            Id = id;
            Achieved = achieved;
        }
    }
}
