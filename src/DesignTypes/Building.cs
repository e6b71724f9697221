/*
 * Serializable record of one placed building: position index, table name and health.
 */
namespace DesignTypes
{
    [System.Serializable]
    public class Building
    {
        public int position;
        public string buildingTableName;
        public int health;
    }
}
