// Stand-in for the Google Analytics v4 plug-in (GoogleAnalyticsV4 component and its hit builders): nothing is sent; every hit is written to the log.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("[GAv4] StartSession");
    }

    public void LogScreen(string title)
    {
        Debug.Log("[GAv4] screen " + title);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Debug.Log("[GAv4] screen " + builder);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("[GAv4] event " + builder);
    }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        Debug.Log("[GAv4] item transaction=" + transID + " name=" + name + " sku=" + sku + " category=" + category
            + " price=" + price.ToString(CultureInfo.InvariantCulture) + " quantity=" + quantity + " currency=" + currencyCode);
    }
}

/// <summary>Custom dimensions and metrics of one hit, by number.</summary>
internal class HitCustoms
{
    readonly SortedDictionary<int, string> dimensions = new SortedDictionary<int, string>();
    readonly SortedDictionary<int, string> metrics = new SortedDictionary<int, string>();

    public void SetDimension(int number, string value) { dimensions[number] = value; }
    public void SetMetric(int number, string value) { metrics[number] = value; }

    public void AppendTo(StringBuilder sb)
    {
        foreach (var d in dimensions)
            sb.Append(" dimension").Append(d.Key).Append("=").Append(d.Value);
        foreach (var m in metrics)
            sb.Append(" metric").Append(m.Key).Append("=").Append(m.Value);
    }
}

public class EventHitBuilder
{
    string category = string.Empty;
    string action = string.Empty;
    string label;
    long? value;
    readonly HitCustoms customs = new HitCustoms();

    public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
    public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
    public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
    public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
    public EventHitBuilder SetCustomDimension(int dimensionNumber, string value) { customs.SetDimension(dimensionNumber, value); return this; }
    public EventHitBuilder SetCustomMetric(int metricNumber, int value) { customs.SetMetric(metricNumber, value.ToString(CultureInfo.InvariantCulture)); return this; }

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append("category=").Append(category).Append(" action=").Append(action);
        if (label != null)
            sb.Append(" label=").Append(label);
        if (value.HasValue)
            sb.Append(" value=").Append(value.Value);
        customs.AppendTo(sb);
        return sb.ToString();
    }
}

public class AppViewHitBuilder
{
    string screenName = string.Empty;
    readonly HitCustoms customs = new HitCustoms();

    public AppViewHitBuilder SetScreenName(string screenName) { this.screenName = screenName; return this; }
    public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value) { customs.SetDimension(dimensionNumber, value); return this; }

    public override string ToString()
    {
        var sb = new StringBuilder(screenName);
        customs.AppendTo(sb);
        return sb.ToString();
    }
}
