/*
 * Pickup variant of the delivery list screen. The subclass only passes the string "pickup" to the
 * SuperDeliveryListActivity constructor and inherits everything else.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Preferences;
using Android.Database;
using Android.Graphics;

namespace BelvaNex
{
    /// <summary>
    /// Активность списка вариативных доставок (забор).
    /// </summary>
    [Activity(Label = "Забор", Icon = "@drawable/ic_action_accept")]
    public class SuperDeliveryPickupListActivity : SuperDeliveryListActivity
    {
        public SuperDeliveryPickupListActivity()
            : base("pickup")
        { }

    }
}
