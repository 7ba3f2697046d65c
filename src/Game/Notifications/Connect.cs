/*
 * Sends a notification request of the given type and passes the callback the response cast to
 * NotificationResponse together with the result code; the error message is dropped.
 */
using System;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Notification;

namespace Peltevex.Game.Notifications
{
    public class Connect
    {
        public void RequestNotification(int type, Action<NotificationResponse, int> callback)
        {
            Game.Connect.Request(NotificationRequest.Create(type), (_res, _res_code, _error_msg) =>
            {
                callback((NotificationResponse)_res, _res_code);
            });
        }
    }
}
