/// <summary>
/// Base for ad back ends: every virtual method does nothing, and IsVisible returns false unless a
/// subclass overrides it.
/// </summary>
public class AdBase
{
    public virtual void Initialize()
    {
    }

    public virtual void Generate()
    {
    }

    public virtual void Request()
    {
    }

    public virtual void Hide()
    {
    }

    public virtual void Dispose()
    {
    }

    public virtual bool IsVisible()
    {
        return false;
    }
}
