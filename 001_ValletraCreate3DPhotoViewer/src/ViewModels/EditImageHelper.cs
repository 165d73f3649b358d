/*
 * Declares two enums for image editing: the kind of edit, adjust or crop, and the direction of one
 * adjustment step.
 */
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Models;
using System.Windows;
using Valletra.Create3DPhotoViewer.Properties;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
	public enum EditImageType
	{
		Adjust,
		Crop
	}

	public enum AdjustImageDirection
	{
		Left,
		LeftRotate,    //ClockWise
		Up,
		Right,
		RightRotate,    //AntiClockWise
		Bottom,
		None,

	}

}
