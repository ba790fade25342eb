/*
 * Shows one status icon per readiness item, choosing between a passed and a failed image as
 * numeric values arrive. The constructor runs InitValues, InitDrawable and InitImage once. These
 * fill dictionaries keyed by the int value of ReadinessAllIDs: last-seen values, the three image
 * sets, and the ImageViews found in the supplied view. SetImage can be called from a worker
 * thread. It drops values whose integer part has not changed since the last call, maps zero to the
 * Ok image and anything else to the Failed image, and posts the swap to the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.App;
using Android.OS;
using TheUI;

	/// <summary>
	/// Holds no state beyond what Init builds; with a null view only the value tracking is set up,
	/// so SetImage then records values but never changes an image.
	/// </summary>
	class ReadinessUISwitcher
	{
		/// <summary>
		/// Supplies Resources for loading the images and RunOnUiThread for posting image changes.
		/// </summary>
		private Activity mActivity;
		/// <summary>
		/// Layout searched for the ImageViews; when null, neither images nor drawables are loaded.
		/// </summary>
		private View mView;

		/// <summary>
		/// Keyed by readiness id; SetImage uses it only to test that drawables were loaded for an
		/// id, never to pick the image it shows.
		/// </summary>
		private Dictionary<int, Drawable> noneDrawables = new Dictionary<int, Drawable>();
		/// <summary>
		/// Ok images, shown when a value's integer part is 0.
		/// </summary>
		private Dictionary<int, Drawable> onDrawables = new Dictionary<int, Drawable>();
		/// <summary>
		/// Failed images, shown for any other integer part.
		/// </summary>
		private Dictionary<int, Drawable> offDrawables = new Dictionary<int, Drawable>();

		private Drawable drMIS_None;
		private Drawable drFUE_None;
		private Drawable drCCM_None;
		private Drawable drCAT_None;
		private Drawable drHCA_None;
		private Drawable drEVA_None;
		private Drawable drAIR_None;
		private Drawable drACR_None;
		private Drawable drO2S_None;
		private Drawable drHTR_None;
		private Drawable drEGR_None;

		private Drawable drHCC_None;
		private Drawable drNOX_None;
		private Drawable drBPS_None;
		private Drawable drDPF_None;

		private Drawable drMIS_Ok;
		private Drawable drFUE_Ok;
		private Drawable drCCM_Ok;
		private Drawable drCAT_Ok;
		private Drawable drHCA_Ok;
		private Drawable drEVA_Ok;
		private Drawable drAIR_Ok;
		private Drawable drACR_Ok;
		private Drawable drO2S_Ok;
		private Drawable drHTR_Ok;
		private Drawable drEGR_Ok;

		private Drawable drHCC_Ok;
		private Drawable drNOX_Ok;
		private Drawable drBPS_Ok;
		private Drawable drDPF_Ok;

		private Drawable drMIS_Failed;
		private Drawable drFUE_Failed;
		private Drawable drCCM_Failed;
		private Drawable drCAT_Failed;
		private Drawable drHCA_Failed;
		private Drawable drEVA_Failed;
		private Drawable drAIR_Failed;
		private Drawable drACR_Failed;
		private Drawable drO2S_Failed;
		private Drawable drHTR_Failed;
		private Drawable drEGR_Failed;

		private Drawable drHCC_Failed;
		private Drawable drNOX_Failed;
		private Drawable drBPS_Failed;
		private Drawable drDPF_Failed;

		private ImageView imgMIS;
		private ImageView imgFUE;
		private ImageView imgCCM;
		private ImageView imgCAT;
		private ImageView imgHCA;
		private ImageView imgEVA;
		private ImageView imgAIR;
		private ImageView imgACR;
		private ImageView imgO2S;
		private ImageView imgHTR;
		private ImageView imgEGR;

		private ImageView imgHCC;
		private ImageView imgNOX;
		private ImageView imgBPS;
		private ImageView imgDPF;

		/// <summary>
		/// Maps a readiness id to its ImageView; filled only when the view is non-null, and an
		/// entry may hold null if the layout lacks that id.
		/// </summary>
		private Dictionary<int, ImageView> images = new Dictionary<int, ImageView>();
		/// <summary>
		/// Last value that caused a redraw, per id. It starts at -1, so any first value other than
		/// -1 counts as a change.
		/// </summary>
		private Dictionary<int, int> prevValues = new Dictionary<int, int>();
		/// <summary>
		/// Integer part of the latest value passed to SetImage, per id.
		/// </summary>
		private Dictionary<int, int> currentValues = new Dictionary<int, int>();

		/// <summary>
		/// Every value of ReadinessAllIDs. The cast to int[] requires the enum's underlying type to
		/// be int. InitValues adds each entry as a key, so two members sharing one value would make
		/// Dictionary.Add throw.
		/// </summary>
		private int[] allEnumValues = (int[])Enum.GetValues(typeof(ReadinessAllIDs));


		public ReadinessUISwitcher(Activity activity, View view)
		{
			mActivity = activity;
			mView = view;

			// Setup runs here exactly once; a second run would throw from Dictionary.Add on keys
			// that already exist.
			Init();
		}

		private void Init()
		{
			// Value tracking comes first and does not depend on the view, so SetImage's key checks
			// pass for every enum id even when the view is null.
			InitValues();
			InitDrawable();
			InitImage();
		}

		private void InitValues()
		{
			foreach (int val in allEnumValues)
			{
				// -1 is the nothing-shown-yet marker that IsDataChanged compares against.
				prevValues.Add(val, -1);
				currentValues.Add(val, -1);
			}
		}

		private void InitDrawable()
		{
			// Same guard as InitImage, so drawables and ImageViews are either both loaded or both
			// absent.
			if (mView == null)
				return;

			// Each image is loaded once here and reused on every update, so later calls only swap
			// which Drawable the ImageView holds.
			drMIS_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_mis_ok);
			drFUE_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_fue_ok);
			drCCM_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_ccm_ok);
			drCAT_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_cat_ok);
			drHCA_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hca_ok);
			drEVA_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_eva_ok);
			drAIR_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_air_ok);
			drACR_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_acr_ok);
			drO2S_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_o2s_ok);
			drHTR_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_htr_ok);
			drEGR_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_egr_ok);

			drHCC_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hcc_ok);
			drNOX_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_nox_ok);
			drBPS_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_bps_ok);
			drDPF_Ok = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_dpf_ok);


			drMIS_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_mis_failed);
			drFUE_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_fue_failed);
			drCCM_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_ccm_failed);
			drCAT_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_cat_failed);
			drHCA_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hca_failed);
			drEVA_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_eva_failed);
			drAIR_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_air_failed);
			drACR_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_acr_failed);
			drO2S_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_o2s_failed);
			drHTR_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_htr_failed);
			drEGR_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_egr_failed);

			drHCC_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hcc_failed);
			drNOX_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_nox_failed);
			drBPS_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_bps_failed);
			drDPF_Failed = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_dpf_failed);


			drMIS_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_mis_none);
			drFUE_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_fue_none);
			drCCM_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_ccm_none);
			drCAT_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_cat_none);
			drHCA_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hca_none);
			drEVA_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_eva_none);
			drAIR_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_air_none);
			drACR_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_acr_none);
			drO2S_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_o2s_none);
			drHTR_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_htr_none);
			drEGR_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_egr_none);

			drHCC_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_hcc_none);
			drNOX_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_nox_none);
			drBPS_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_bps_none);
			drDPF_None = mActivity.Resources.GetDrawable(Resource.Drawable.readiness_dpf_none);


			// Keys come from these explicit enum casts rather than from allEnumValues, so only
			// these fifteen ids can ever change an image; any other enum member is tracked but
			// ignored.
			onDrawables.Add((int)ReadinessAllIDs.MIS, drMIS_Ok);
			onDrawables.Add((int)ReadinessAllIDs.FUE, drFUE_Ok);
			onDrawables.Add((int)ReadinessAllIDs.CCM, drCCM_Ok);
			onDrawables.Add((int)ReadinessAllIDs.CAT, drCAT_Ok);
			onDrawables.Add((int)ReadinessAllIDs.HCA, drHCA_Ok);
			onDrawables.Add((int)ReadinessAllIDs.EVA, drEVA_Ok);
			onDrawables.Add((int)ReadinessAllIDs.AIR, drAIR_Ok);
			onDrawables.Add((int)ReadinessAllIDs.ACR, drACR_Ok);
			onDrawables.Add((int)ReadinessAllIDs.O2S, drO2S_Ok);
			onDrawables.Add((int)ReadinessAllIDs.HTR, drHTR_Ok);
			onDrawables.Add((int)ReadinessAllIDs.EGR, drEGR_Ok);

			onDrawables.Add((int)ReadinessAllIDs.HCC, drHCC_Ok);
			onDrawables.Add((int)ReadinessAllIDs.NOX, drNOX_Ok);
			onDrawables.Add((int)ReadinessAllIDs.BPS, drBPS_Ok);
			onDrawables.Add((int)ReadinessAllIDs.DPF, drDPF_Ok);

			offDrawables.Add((int)ReadinessAllIDs.MIS, drMIS_Failed);
			offDrawables.Add((int)ReadinessAllIDs.FUE, drFUE_Failed);
			offDrawables.Add((int)ReadinessAllIDs.CCM, drCCM_Failed);
			offDrawables.Add((int)ReadinessAllIDs.CAT, drCAT_Failed);
			offDrawables.Add((int)ReadinessAllIDs.HCA, drHCA_Failed);
			offDrawables.Add((int)ReadinessAllIDs.EVA, drEVA_Failed);
			offDrawables.Add((int)ReadinessAllIDs.AIR, drAIR_Failed);
			offDrawables.Add((int)ReadinessAllIDs.ACR, drACR_Failed);
			offDrawables.Add((int)ReadinessAllIDs.O2S, drO2S_Failed);
			offDrawables.Add((int)ReadinessAllIDs.HTR, drHTR_Failed);
			offDrawables.Add((int)ReadinessAllIDs.EGR, drEGR_Failed);

			offDrawables.Add((int)ReadinessAllIDs.HCC, drHCC_Failed);
			offDrawables.Add((int)ReadinessAllIDs.NOX, drNOX_Failed);
			offDrawables.Add((int)ReadinessAllIDs.BPS, drBPS_Failed);
			offDrawables.Add((int)ReadinessAllIDs.DPF, drDPF_Failed);

			noneDrawables.Add((int)ReadinessAllIDs.MIS, drMIS_None);
			noneDrawables.Add((int)ReadinessAllIDs.FUE, drFUE_None);
			noneDrawables.Add((int)ReadinessAllIDs.CCM, drCCM_None);
			noneDrawables.Add((int)ReadinessAllIDs.CAT, drCAT_None);
			noneDrawables.Add((int)ReadinessAllIDs.HCA, drHCA_None);
			noneDrawables.Add((int)ReadinessAllIDs.EVA, drEVA_None);
			noneDrawables.Add((int)ReadinessAllIDs.AIR, drAIR_None);
			noneDrawables.Add((int)ReadinessAllIDs.ACR, drACR_None);
			noneDrawables.Add((int)ReadinessAllIDs.O2S, drO2S_None);
			noneDrawables.Add((int)ReadinessAllIDs.HTR, drHTR_None);
			noneDrawables.Add((int)ReadinessAllIDs.EGR, drEGR_None);

			noneDrawables.Add((int)ReadinessAllIDs.HCC, drHCC_None);
			noneDrawables.Add((int)ReadinessAllIDs.NOX, drNOX_None);
			noneDrawables.Add((int)ReadinessAllIDs.BPS, drBPS_None);
			noneDrawables.Add((int)ReadinessAllIDs.DPF, drDPF_None);
		}

		private void InitImage()
		{
			if (mView == null)
				return;

			// FindViewById returns null when the layout has no such id; the null is stored and
			// SetDrawableImage later skips it.
			imgMIS = mView.FindViewById<ImageView>(Resource.Id.imgMIS);
			imgFUE = mView.FindViewById<ImageView>(Resource.Id.imgFUE);
			imgCCM = mView.FindViewById<ImageView>(Resource.Id.imgCCM);
			imgCAT = mView.FindViewById<ImageView>(Resource.Id.imgCAT);
			imgHCA = mView.FindViewById<ImageView>(Resource.Id.imgHCA);
			imgEVA = mView.FindViewById<ImageView>(Resource.Id.imgEVA);
			imgAIR = mView.FindViewById<ImageView>(Resource.Id.imgAIR);
			imgACR = mView.FindViewById<ImageView>(Resource.Id.imgACR);
			imgO2S = mView.FindViewById<ImageView>(Resource.Id.imgO2S);
			imgHTR = mView.FindViewById<ImageView>(Resource.Id.imgHTR);
			imgEGR = mView.FindViewById<ImageView>(Resource.Id.imgEGR);

			imgHCC = mView.FindViewById<ImageView>(Resource.Id.imgHCC);
			imgNOX = mView.FindViewById<ImageView>(Resource.Id.imgNOX);
			imgBPS = mView.FindViewById<ImageView>(Resource.Id.imgBPS);
			imgDPF = mView.FindViewById<ImageView>(Resource.Id.imgDPF);

			// Uses the same fifteen keys as the drawable maps, which SetImage relies on when it
			// indexes images after finding the id in noneDrawables.
			images.Add((int)ReadinessAllIDs.MIS, imgMIS);
			images.Add((int)ReadinessAllIDs.FUE, imgFUE);
			images.Add((int)ReadinessAllIDs.CCM, imgCCM);
			images.Add((int)ReadinessAllIDs.CAT, imgCAT);
			images.Add((int)ReadinessAllIDs.HCA, imgHCA);
			images.Add((int)ReadinessAllIDs.EVA, imgEVA);
			images.Add((int)ReadinessAllIDs.AIR, imgAIR);
			images.Add((int)ReadinessAllIDs.ACR, imgACR);
			images.Add((int)ReadinessAllIDs.O2S, imgO2S);
			images.Add((int)ReadinessAllIDs.HTR, imgHTR);
			images.Add((int)ReadinessAllIDs.EGR, imgEGR);

			images.Add((int)ReadinessAllIDs.HCC, imgHCC);
			images.Add((int)ReadinessAllIDs.NOX, imgNOX);
			images.Add((int)ReadinessAllIDs.BPS, imgBPS);
			images.Add((int)ReadinessAllIDs.DPF, imgDPF);
		}

		/// <summary>
		/// Change test with a side effect. It always stores the truncated new value as current;
		/// when that differs from the previous value, it also copies it into prevValues, so a
		/// repeat call with the same value returns false. Example: prev -1, newValue 2.6 gives
		/// current 2, which differs, so prev becomes 2 and the result is true; a following 2.1
		/// gives 2 again and returns false.
		/// </summary>
		private Boolean IsDataChanged(int readinessId, float prevValue, float currentValue, float newValue)
		{
			if (currentValues.ContainsKey(readinessId) && prevValues.ContainsKey(readinessId))
			{
				// The cast truncates toward zero, so 0.9 and -0.9 both become 0 and count as the
				// same value.
				currentValues[readinessId] = (int)newValue;

				if (currentValues[readinessId].Equals(prevValues[readinessId]))
					return false;
				else
				{
					prevValues[readinessId] = currentValues[readinessId];
					return true;
				}
			}

			// Ids that are not tracked never report a change.
			return false;
		}

		/// <summary>
		/// Can be called from a worker thread because the image change itself is posted to the UI
		/// thread. A value of 0 shows the Ok image, while 1 or 4.5 shows the Failed image.
		/// Repeating a value whose integer part is unchanged does nothing.
		/// </summary>
		public void SetImage(int readinessId, float value)
		{
			if (!prevValues.ContainsKey(readinessId) || !currentValues.ContainsKey(readinessId))
				return;
			
			// Must run before the image choice because it also commits the new value; without it
			// every call would redraw.
			if (!IsDataChanged(readinessId, prevValues[readinessId], currentValues[readinessId], value))
				return;

			Drawable drSelect = null;

			// Ids missing here, which includes every id when the view was null, leave drSelect
			// null, so nothing is drawn even though the new value has already been recorded.
			if (noneDrawables.ContainsKey(readinessId))
			{
				  // Only the integer part matters: 0 selects the Ok image, and any other value,
				  // negatives included, selects the Failed one.
				  if ((int)value == 0)
					  drSelect = onDrawables[readinessId];
				  else
					  drSelect = offDrawables[readinessId];
			}

			if (drSelect != null)
				SetDrawableImage(images[readinessId], drSelect);
		}

		/// <summary>
		/// Posts the change with RunOnUiThread because Android views may only be touched on the UI
		/// thread, while SetImage may be called from elsewhere.
		/// </summary>
		private void SetDrawableImage(ImageView imgView, Drawable drImage)
		{
			if (imgView == null || drImage == null)
				return;

			mActivity.RunOnUiThread(() =>
			{
				imgView.SetImageDrawable(drImage);
				// FitXy stretches the image to fill the view in both directions, ignoring its
				// aspect ratio.
				imgView.SetScaleType(ImageView.ScaleType.FitXy);
			});
		}


	}
