using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GEOWertWF.Kamera2.Views
{
    public enum CameraOptions { Default, Back, Front, WideCamera }

    public enum CameraCaptureMode { Default, Photo, Video }

    public enum CameraFlashMode { Off, On }

    public class MediaCapturedEventArgs : EventArgs
    {
        public MediaCapturedEventArgs(ImageSource image, byte[] imageData, double rotation)
        {
            Image = image;
            ImageData = imageData;
            Rotation = rotation;
        }

        public ImageSource Image { get; }
        public byte[] ImageData { get; }
        /// <summary>Rotation of the picture in degrees.</summary>
        public double Rotation { get; }
    }

    /// <summary>
    /// Camera preview in the page. The platform renderer shows the picture, follows the properties,
    /// takes the photo on ShutterClicked and raises OnAvailable, MediaCaptured and MediaCaptureFailed.
    /// </summary>
    public class CameraView : View
    {
        public static readonly BindableProperty CameraOptionsProperty = BindableProperty.Create(nameof(CameraOptions), typeof(CameraOptions), typeof(CameraView), CameraOptions.Default);
        public static readonly BindableProperty CaptureModeProperty = BindableProperty.Create(nameof(CaptureMode), typeof(CameraCaptureMode), typeof(CameraView), CameraCaptureMode.Default);
        public static readonly BindableProperty FlashModeProperty = BindableProperty.Create(nameof(FlashMode), typeof(CameraFlashMode), typeof(CameraView), CameraFlashMode.Off);
        public static readonly BindableProperty ZoomProperty = BindableProperty.Create(nameof(Zoom), typeof(double), typeof(CameraView), 1d);

        public event EventHandler<bool> OnAvailable;
        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<string> MediaCaptureFailed;
        public event EventHandler ShutterClicked;

        public CameraOptions CameraOptions
        {
            get => (CameraOptions)GetValue(CameraOptionsProperty);
            set => SetValue(CameraOptionsProperty, value);
        }

        public CameraCaptureMode CaptureMode
        {
            get => (CameraCaptureMode)GetValue(CaptureModeProperty);
            set => SetValue(CaptureModeProperty, value);
        }

        public CameraFlashMode FlashMode
        {
            get => (CameraFlashMode)GetValue(FlashModeProperty);
            set => SetValue(FlashModeProperty, value);
        }

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        /// <summary>Smallest zoom of the camera; below 1 the camera has a wide lens. Set by the renderer.</summary>
        public double MinZoom { get; set; } = 1;

        /// <summary>The cameras of the device by name. Set by the renderer.</summary>
        public IEnumerable<KeyValuePair<string, CameraOptions>> Cameras { get; set; } = new List<KeyValuePair<string, CameraOptions>>();

        public void Shutter()
        {
            ShutterClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
