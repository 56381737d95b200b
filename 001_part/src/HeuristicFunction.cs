/// <summary>
/// The A* estimate of the steps left from a coordinate to the goal; it may go below zero near the
/// goal.
/// </summary>
public delegate int HeuristicFunction(MapCoordinate coordinates);
