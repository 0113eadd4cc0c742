// Periods are numbered one apart; Spring is the first period, the only one for planting.
public enum TimePeriods
{
    Period1,
    Period2,
    Period3,
    Period4,
    None,
    Spring = Period1
}

public enum TimeChangeType
{
    Forwards,
    Backwards
}

// The names are the prefab names under Resources/Voxels.
public enum VoxelBlockType
{
    NOTHING,
    Grass,
    Dirt,
    FertileLand,
    SeedOne,
    HedgeOne,
    MushroomOne
}

public enum Directions
{
    North,
    East,
    South,
    West
}

public enum AnimateType
{
    Bob,
    Spin
}

public enum ToolType
{
    None
}
