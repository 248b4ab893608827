/*
 * A serializable pair of prefab references, an obstacle and a coin, that MapGenerator
 * instantiates. Its properties read and write the serialized fields directly.
 */
using System;
using UnityEngine;

namespace Telsafen.Runner.Map
{
    [Serializable]
    public class MapTile
    {
        [SerializeField] private GameObject borders;
        [SerializeField] private GameObject coin;
        
        public GameObject Borders
        {
            get { return borders; }
            set { borders = value; }
        }

        public GameObject Coin
        {
            get { return coin; }
            set { coin = value; }
        }
    }
}
