/// <summary>
/// Holds a ShapeRenderer target together with a LockState for an EditSession; SetTarget replaces
/// both together, and Clear returns to no target with LockState.None, which is the state the
/// constructor starts in.
/// </summary>
class TargetState
  {
  private readonly EditSession model;
  private LockState state;
  private ShapeRenderer target;

  internal TargetState(EditSession A_0)
    {
    this.model = A_0;
    this.state = LockState.None;
    }
  [System.Runtime.CompilerServices.SpecialName]
  internal ShapeRenderer Target()
    {
    return this.target;
    }
  [System.Runtime.CompilerServices.SpecialName]
  internal LockState State()
    {
    return this.state;
    }

  internal void Clear()
    {
    this.target = null;
    this.state = LockState.None;
    }
  internal void SetTarget(ShapeRenderer A_0, LockState A_1)
    {
    this.target = A_0;
    this.state = A_1;
    }
  }
