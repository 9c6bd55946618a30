/// <summary>
/// Server error codes the client reacts to on its own.
/// </summary>
public enum ZErrorRules
{
    Z_CHEATED_USER = 600,
}
