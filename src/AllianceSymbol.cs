using UnityEngine;

/// <summary>
/// An alliance's symbol: the sprite of its symbol number.
/// </summary>
public class AllianceSymbol : MonoBehaviour
{
    public UISprite symbol;

    public void SetSymbols(long symbol)
    {
        this.symbol.spriteName = "alliance_symbol_" + symbol;
    }
}
