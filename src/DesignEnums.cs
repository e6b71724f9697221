/*
 * Named value sets shared by the game: building and house sizes, damage kinds and severities, and
 * Swede types.
 */
namespace DesignEnums
{
	public enum BuildingSize
	{
		small,
		medium,
		large
	}

	public enum DamageType
	{
		enemy
	}

	public enum DamageSeverity
	{
		normal,
		weak,
		critical,
		immune
	}

	public enum HouseSize
	{
		small,
		medium,
		large
	}

	public enum SwedeType
	{
		economy,
		science,
		worker
	}
}
