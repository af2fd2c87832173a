/*
 * Merges server rows of the legend_card table into a two-level map: player uid, then legend id,
 * then LegendCardData. Lookups are answered from that map. A row for a pair already held is
 * decoded into the same object in place, so cards handed out earlier by Get or by the list see the
 * new values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The players' hero cards, kept per player by hero id in the order they first came.
/// </summary>
public class DBLegendCardTable
{
    private Dictionary<long, Dictionary<long, LegendCardData>> datas = new Dictionary<long, Dictionary<long, LegendCardData>>();

    /// <summary>
    /// A row missing either key is logged and skipped. Otherwise the card is created on first sight
    /// and then decoded from the row. Cards are never removed. The returned action is empty;
    /// DBManager runs it after the whole payload, so this table sends no change notice.
    /// </summary>
    public Action UpdateDatas(ArrayList rows)
    {
        foreach (object row in rows)
        {
            Hashtable source = row as Hashtable;
            // These defaults never become keys: when a read fails and leaves 0, the row is
            // skipped.
            long uid = 0, legendId = 0;
            if (!DatabaseTools.UpdateData(source, "uid", ref uid) || !DatabaseTools.UpdateData(source, "legend_id", ref legendId))
            {
                D.error("{0}: a row without uid or legend_id", GetType());
                continue;
            }
            Dictionary<long, LegendCardData> cards;
            if (!datas.TryGetValue(uid, out cards))
            {
                cards = new Dictionary<long, LegendCardData>();
                datas.Add(uid, cards);
            }
            LegendCardData data;
            if (!cards.TryGetValue(legendId, out data))
            {
                data = new LegendCardData();
                cards.Add(legendId, data);
            }
            data.Decode(source);
        }
        return () => { };
    }

    /// <summary>
    /// The player's cards; null when the player has none.
    /// </summary>
    public List<LegendCardData> GetLegendCardDataListByUid(long uid)
    {
        Dictionary<long, LegendCardData> cards;
        // Builds a new list on each call, so callers may reorder or shrink it without touching the
        // table. The cards inside it are the live objects.
        return datas.TryGetValue(uid, out cards) ? new List<LegendCardData>(cards.Values) : null;
    }

    public LegendCardData Get(long uid, long legendId)
    {
        Dictionary<long, LegendCardData> cards;
        LegendCardData data = null;
        if (datas.TryGetValue(uid, out cards))
        {
            cards.TryGetValue(legendId, out data);
        }
        return data;
    }
}
