/// <summary>
/// A delegate type for methods that take nothing and return nothing.
/// </summary>
public delegate void MainDelegate();
