/// <summary>
/// Enumerations of fade modes, some tied to collisions, and movement axis sets.
/// </summary>
public enum FadeInOutStatus { In, Out, InOut, In_OutAfterCollision, InAfterCollision, OutAfterCollision, InOutAfterCollision };
public enum RandomMoveCoordinates {None, XY, XZ, YZ, XYZ};
