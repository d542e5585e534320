/*
 * Serializable pair of a currency type and a quantity; the Quantity setter turns any negative
 * value into 0, and the two-argument constructor goes through that setter, so construction clamps
 * too.
 */
namespace Solitaire
{
    using System;
    using UnityEngine;

    [Serializable]
    public class Currency
    {
        [SerializeField]
        private CurrencyTypes type;

        [SerializeField]
        private int quantity;

        public CurrencyTypes Type { get => type; set => type = value; }

        public int Quantity { get => quantity;  set { if (value < 0) { value = 0; } quantity = value; } }

        public Currency() { }

        public Currency(CurrencyTypes type, int quantity)
        {
            this.Type = type;
            this.Quantity = quantity;
        }
    }
}
