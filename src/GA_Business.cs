using System.Collections;
using UnityEngine;

public class GA_Business
{
    /// <summary>
    /// Create and queue a new business event
    /// </summary>
    /// <param name="eventName">
    /// A event name/identifier, i.e. shop item name
    /// </param>
    /// <param name="currency">
    /// A currency format ISO 4217
    /// </param>
    /// <param name="amount">
    /// An integer amount, i.e. 100
    /// </param>
    public void NewEvent(string eventName, string currency, int amount)
    {
        CreateNewEvent(eventName, currency, amount  );
    }

    /// <summary>
    /// Amount is sent as a string, and the event is tagged with an area.
    /// </summary>
    private void CreateNewEvent(string eventName, string currency, int amount)
    {
        
        Hashtable newItem = new Hashtable() 
        {
            {GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.EventID], eventName}, 
            {GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Currency], currency}, 
            {GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Amount], amount.ToString()}, 
            {GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Level], GA.SettingsGA.CustomArea.Equals(string.Empty) ? Application.loadedLevelName : GA.SettingsGA.CustomArea}
        };

        // Queued under the purchase category rather than sent immediately.
        GA_Queue.AddItem(newItem, GA_Submit.CategoryType.GA_Purchase, false);

        //check ad support
        GA_AdSupport.ShowAdStatic(GA_AdSupport.GAEventType.Custom, GA_AdSupport.GAEventCat.Business, eventName);
    }
}
