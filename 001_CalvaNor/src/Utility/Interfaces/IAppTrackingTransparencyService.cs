/*
 * Declares an asynchronous contract to read and request app tracking permission, reporting results
 * as PermissionStatus.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;

namespace CalvaNor.Utility.Interfaces
{
    public interface IAppTrackingTransparencyService
    {
        Task<PermissionStatus> CheckStatusAsync();

        Task RequestAsync(Action<PermissionStatus> completionAction);
    }
}
