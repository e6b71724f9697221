/*
 * Serializable record of a house's grid coordinates, size and type.
 */
using UnityEngine;
using DesignEnums;

namespace DesignTypes
{
    [System.Serializable]
    public class House
    {
        public int x;
        public int y;
        public HouseSize size;
        public SwedeType type;
    }
}
