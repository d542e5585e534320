using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// This class contains class data "Trophy"
    /// </summary>
    [Serializable]
    public class TrophyData
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains type
        /// </summary>
        [SerializeField]
        private TrophiesTypes type;

        /// <summary>
        /// This property contatins quantity to get
        /// </summary>
        [Space]
        [SerializeField]
        private int quantityToGet = 0;

        /// <summary>
        /// This property contains current quanity
        /// </summary>
        [Space]
        [SerializeField]
        private int currentQuantity = 0;

        /// <summary>
        /// This property contains acheived state
        /// </summary>
        [Space]
        [SerializeField]
        private bool achieved = false;

        /// <summary>
        /// This property contains showed state
        /// </summary>
        [Space]
        [SerializeField]
        private bool showed = false;

        /// <summary>
        /// Get-set accessor for <see cref="type"/>
        /// </summary>
        public TrophiesTypes Type
        {
            get
            {
                return type;
            }
            private set
            {
                type = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="quantityToGet"/>
        /// </summary>
        public int QuantityToGet
        {
            get
            {
                return quantityToGet;
            }
            set
            {
                quantityToGet = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currentQuantity"/>
        /// </summary>
        public int CurrentQuantity
        {
            // Clamped so it never goes above QuantityToGet, e.g. with QuantityToGet 10, setting 13
            // stores 10; values below zero are not clamped.
            get
            {
                return currentQuantity;
            }
            set
            {
                currentQuantity = value;

                // QuantityToGet must be set before CurrentQuantity, otherwise the clamp uses the
                // old target.
                if(currentQuantity > QuantityToGet)
                {
                    currentQuantity = QuantityToGet;
                }
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="achieved"/>
        /// </summary>
        public bool Achieved
        {
            // Once true, IncreaseQuanity stops counting, and Check only re-queues the pop-up while
            // Showed is still false.
            get
            {
                return achieved;
            }
            set
            {
                achieved = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="showed"/>
        /// </summary>
        public bool Showed
        {
            get
            {
                return showed;
            }
            set
            {
                showed = value;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// This function is called when the instance is being loaded
        /// </summary>
        public TrophyData() { }

        public TrophyData(TrophyData trophyData)
        {
            Type = trophyData.Type;
            QuantityToGet = trophyData.QuantityToGet;
            CurrentQuantity = trophyData.CurrentQuantity;
            Achieved = trophyData.Achieved;
            Showed = trophyData.Showed;
        }
        #endregion

        #region Functionality
        /// <summary>
        /// This function increase current quanity 
        /// </summary>
        public void IncreaseQuanity(int value)
        {
            // Check achieved state
            if (!Achieved)
            {
                // Set new current quantity
                CurrentQuantity += value;

                // Check
                Check();
            }
        }

        /// <summary>
        /// This function check data
        /// </summary>
        public void Check()
        {
            // Check achieved state
            if (!Achieved)
            {
                // Check current quantity with quantity to get
                if (CurrentQuantity >= QuantityToGet)
                {
                    // Set achieved state
                    Achieved = true;

                    // Check showed state
                    if (!Showed)
                    {
                        // Show trophy
                        TrophiesWindowsController.Instance.ShowTrophy(Type);
                    }
                }
            }
            else
            {
                // Check showed state
                if (!Showed)
                {
                    // Show trophy
                    TrophiesWindowsController.Instance.ShowTrophy(Type);
                }
            }
        }
        #endregion
    }
}
