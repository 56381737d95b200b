/// <summary>
/// Tells the A* search of a MovingObject whether a coordinate ends the search.
/// </summary>
public delegate bool GoalFunction(MapCoordinate coordinates);
