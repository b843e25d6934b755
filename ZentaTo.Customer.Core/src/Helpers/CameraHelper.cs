/*
 * Turns a user's choice from an options list into a cropped photo, either taken with the camera or
 * picked from the gallery, and returns it as a PhotoModel or null. The single static method
 * resolves its services from the MvvmCross container on each call, checks storage permission
 * first, and then branches on the chosen option's localized text. Both branches end with the same
 * steps: crop the file at its path to bytes, give up if that fails, and on iOS shrink the image to
 * 320 by 320 before rebuilding the displayed image. Failures during capture, picking and cropping
 * are shown in dialogs or logged through the crash service instead of being rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.Services.Cropper;
using MvvmCross;

namespace ZentaTo.Customer.Core.Helpers
{
    public class CameraHelper
    {
        /// <summary>
        /// The option is matched against localized resource strings, so it must equal that text
        /// exactly. Any value other than Cancel or TakePhoto falls through to the gallery path.
        /// isRegister is only passed on to the cropper. Null means the user cancelled, a permission
        /// was missing, no file was produced, or cropping failed.
        /// </summary>
        public static async Task<PhotoModel> OnSelectAsync(string optionSelection, bool isRegister)
        {
            var Utilities = Mvx.IoCProvider.Resolve<IUtilServices>();

            if (optionSelection == Utilities.GetStringResource(Resources.Common.Strings.Cancel))
            {
                return null;
            }

            var UserDialogs = Mvx.IoCProvider.Resolve<IUserDialogs>();
            var platform = Mvx.IoCProvider.Resolve<IDeviceServices>().CurrentPlatform();
            var CropImage = Mvx.IoCProvider.Resolve<ICropImageServices>();
            MediaFile file = null;
            // Storage permission is checked before branching because both paths need it. The
            // camera path also requires camera permission.
            var haveStoragePerm = await GeneralHelper.CheckPermissionAsync(new StoragePermission());

            if (optionSelection == Utilities.GetStringResource(Resources.Customer.Strings.TakePhoto))
            {
                var haveCameraPerm = await GeneralHelper.CheckPermissionAsync(new CameraPermission());
                if (!haveCameraPerm || !haveStoragePerm)
                {
                    return null;
                }

                // Initialize has to finish before the IsCameraAvailable and IsTakePhotoSupported
                // flags below are read.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.CameraNotAvaliable),
                        null,
                        Utilities.GetStringResource(Resources.Common.Strings.Accept), false, false, false);
                    return null;
                }

                try
                {
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        DefaultCamera = CameraDevice.Front,
                        PhotoSize = PhotoSize.Medium,
                        CompressionQuality = 50,
                        CustomPhotoSize = 50,
                        Name = "user_photo.jpg"
                    });
                }
                catch (MediaPermissionException ex)
                {
                    // The settings prompt appears only when a denied permission name contains
                    // "camera". A denial of other permissions leaves file null, and the method
                    // quietly returns null. Confirm is not awaited, so the method returns null
                    // while the dialog is still open. Choosing OK then opens the device settings
                    // app.
                    if (ex.Permissions.Any(x => x.ToLower().Contains("camera")))
                    {
                        var message = Utilities.GetStringResource(Resources.Customer.Strings.PermissionDeniedFor);
                        message = string.Format(message, Utilities.GetStringResource(Resources.Common.Strings.Camera));

                        UserDialogs.Confirm(new ConfirmConfig
                        {
                            Title = Utilities.GetStringResource(Resources.Common.Strings.Information),
                            Message = message,
                            OkText = Utilities.GetStringResource(Resources.Common.Strings.Accept),
                            CancelText = Utilities.GetStringResource(Resources.Common.Strings.Cancel),
                            OnAction = x =>
                            {
                                if (x)
                                {
                                    Mvx.IoCProvider.Resolve<IDeviceServices>().OpenSettingsApp();
                                }
                            }
                        });
                    }
                }
                catch (ArgumentException ex)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.CannotAccessFile),
                        null,
                        Utilities.GetStringResource(Resources.Common.Strings.Accept), false, false, false);
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                }
                catch (Exception ex)
                {
                    await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Common.Strings.ErrorOcurred),
                        null,
                        Utilities.GetStringResource(Resources.Common.Strings.Accept), false, false, false);
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                }

                // file is still null here if the user cancelled the capture or if any of the catch
                // blocks above ran.
                if (file == null)
                {
                    return null;
                }

                var photoData = new PhotoModel();

                try
                {
                    // A cropping exception is only logged. ImageFile then stays null, and the
                    // check below returns null.
                    photoData.ImageFile = await CropImage.CropImageFromOriginalToBytes(file.Path, isRegister);
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
                }

                if (photoData.ImageFile == null)
                {
                    return null;
                }

                // On other platforms ImageUser keeps the original file path. On iOS it is replaced
                // by the value that ImageFromBytes builds from the resized bytes.
                photoData.ImageUser = file.Path;

                if (platform == DeviceTypeEnum.iOS)
                {
                    // The resize runs first, so ImageFromBytes works from the 320 by 320 bytes. As
                    // a result, ImageFile and ImageUser describe the same image.
                    photoData.ImageFile = CropImage.ResizeImage(photoData.ImageFile, 320, 320);
                    photoData.ImageUser = CropImage.ImageFromBytes(photoData.ImageFile, 320, 320);
                }

                return photoData;
            }

            // Reaching this point means the option was neither Cancel nor TakePhoto, so it is
            // treated as a gallery pick, which needs only storage permission.
            if (!haveStoragePerm)
            {
                return null;
            }

            try
            {
                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    RotateImage = true,
                    PhotoSize = PhotoSize.Medium,
                    CustomPhotoSize = 50,
                    CompressionQuality = 50
                });
            }
            catch (MediaFileNotFoundException)
            {
                // Only a missing media file gets an alert, and it is not logged. Any other
                // exception is logged without an alert. In both cases file stays null and the
                // method returns null.
                await UserDialogs.AlertAsync(Utilities.GetStringResource(Resources.Customer.Strings.CannotAccessFile),
                    null,
                    Utilities.GetStringResource(Resources.Common.Strings.Accept), false, false, false);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
            }

            if (file == null)
            {
                return null;
            }

            // Repeats the camera branch's crop, null check and iOS resize steps, using the picked
            // file's path.
            var photoData2 = new PhotoModel();

            try
            {
                photoData2.ImageFile = await CropImage.CropImageFromOriginalToBytes(file.Path, isRegister);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(ex);
            }

            if (photoData2.ImageFile == null)
            {
                return null;
            }

            photoData2.ImageUser = file.Path;

            if (platform == DeviceTypeEnum.iOS)
            {
                photoData2.ImageFile = CropImage.ResizeImage(photoData2.ImageFile, 320, 320);
                photoData2.ImageUser = CropImage.ImageFromBytes(photoData2.ImageFile, 320, 320);
            }

            return photoData2;
        }
    }
}
