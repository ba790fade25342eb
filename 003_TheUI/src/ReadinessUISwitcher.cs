using System;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.App;
using Android.OS;

	class ReadinessUISwitcher
	{
		private Activity mActivity;
		private View mView;

		private Dictionary<int, Drawable> noneDrawables = new Dictionary<int, Drawable>();
		private Dictionary<int, Drawable> onDrawables = new Dictionary<int, Drawable>();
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

		private Dictionary<int, ImageView> images = new Dictionary<int, ImageView>();
		private Dictionary<int, int> prevValues = new Dictionary<int, int>();
		private Dictionary<int, int> currentValues = new Dictionary<int, int>();

		private int[] allEnumValues = (int[])Enum.GetValues(typeof(ReadinessAllIDs));


		public ReadinessUISwitcher(Activity activity, View view)
		{
			mActivity = activity;
			mView = view;

			Init();
		}

		private void Init()
		{
			InitValues();
			InitDrawable();
			InitImage();
		}

		private void InitValues()
		{
			foreach (int val in allEnumValues)
			{
				prevValues.Add(val, -1);
				currentValues.Add(val, -1);
			}
		}

		private void InitDrawable()
		{
			if (mView == null)
				return;

			drMIS_Ok = mActivity.Resources.GetDrawable(2130837867);
			drFUE_Ok = mActivity.Resources.GetDrawable(2130837675);
			drCCM_Ok = mActivity.Resources.GetDrawable(2130837658);
			drCAT_Ok = mActivity.Resources.GetDrawable(2130837655);
			drHCA_Ok = mActivity.Resources.GetDrawable(2130837693);
			drEVA_Ok = mActivity.Resources.GetDrawable(2130837670);
			drAIR_Ok = mActivity.Resources.GetDrawable(2130837592);
			drACR_Ok = mActivity.Resources.GetDrawable(2130837589);
			drO2S_Ok = mActivity.Resources.GetDrawable(2130837883);
			drHTR_Ok = mActivity.Resources.GetDrawable(2130837699);
			drEGR_Ok = mActivity.Resources.GetDrawable(2130837664);

			drHCC_Ok = mActivity.Resources.GetDrawable(2130837696);
			drNOX_Ok = mActivity.Resources.GetDrawable(2130837880);
			drBPS_Ok = mActivity.Resources.GetDrawable(2130837622);
			drDPF_Ok = mActivity.Resources.GetDrawable(2130837661);


			drMIS_Failed = mActivity.Resources.GetDrawable(2130837868);
			drFUE_Failed = mActivity.Resources.GetDrawable(2130837676);
			drCCM_Failed = mActivity.Resources.GetDrawable(2130837659);
			drCAT_Failed = mActivity.Resources.GetDrawable(2130837656);
			drHCA_Failed = mActivity.Resources.GetDrawable(2130837694);
			drEVA_Failed = mActivity.Resources.GetDrawable(2130837671);
			drAIR_Failed = mActivity.Resources.GetDrawable(2130837593);
			drACR_Failed = mActivity.Resources.GetDrawable(2130837590);
			drO2S_Failed = mActivity.Resources.GetDrawable(2130837884);
			drHTR_Failed = mActivity.Resources.GetDrawable(2130837700);
			drEGR_Failed = mActivity.Resources.GetDrawable(2130837665);

			drHCC_Failed = mActivity.Resources.GetDrawable(2130837697);
			drNOX_Failed = mActivity.Resources.GetDrawable(2130837881);
			drBPS_Failed = mActivity.Resources.GetDrawable(2130837623);
			drDPF_Failed = mActivity.Resources.GetDrawable(2130837662);


			drMIS_None = mActivity.Resources.GetDrawable(2130837866);
			drFUE_None = mActivity.Resources.GetDrawable(2130837674);
			drCCM_None = mActivity.Resources.GetDrawable(2130837657);
			drCAT_None = mActivity.Resources.GetDrawable(2130837654);
			drHCA_None = mActivity.Resources.GetDrawable(2130837692);
			drEVA_None = mActivity.Resources.GetDrawable(2130837669);
			drAIR_None = mActivity.Resources.GetDrawable(2130837591);
			drACR_None = mActivity.Resources.GetDrawable(2130837588);
			drO2S_None = mActivity.Resources.GetDrawable(2130837882);
			drHTR_None = mActivity.Resources.GetDrawable(2130837698);
			drEGR_None = mActivity.Resources.GetDrawable(2130837663);

			drHCC_None = mActivity.Resources.GetDrawable(2130837695);
			drNOX_None = mActivity.Resources.GetDrawable(2130837879);
			drBPS_None = mActivity.Resources.GetDrawable(2130837621);
			drDPF_None = mActivity.Resources.GetDrawable(2130837660);


			onDrawables.Add(103, drMIS_Ok);
			onDrawables.Add(104, drFUE_Ok);
			onDrawables.Add(105, drCCM_Ok);
			onDrawables.Add(106, drCAT_Ok);
			onDrawables.Add(107, drHCA_Ok);
			onDrawables.Add(108, drEVA_Ok);
			onDrawables.Add(109, drAIR_Ok);
			onDrawables.Add(110, drACR_Ok);
			onDrawables.Add(111, drO2S_Ok);
			onDrawables.Add(112, drHTR_Ok);
			onDrawables.Add(113, drEGR_Ok);

			onDrawables.Add(10000, drHCC_Ok);
			onDrawables.Add(10001, drNOX_Ok);
			onDrawables.Add(10002, drBPS_Ok);
			onDrawables.Add(10003, drDPF_Ok);

			offDrawables.Add(103, drMIS_Failed);
			offDrawables.Add(104, drFUE_Failed);
			offDrawables.Add(105, drCCM_Failed);
			offDrawables.Add(106, drCAT_Failed);
			offDrawables.Add(107, drHCA_Failed);
			offDrawables.Add(108, drEVA_Failed);
			offDrawables.Add(109, drAIR_Failed);
			offDrawables.Add(110, drACR_Failed);
			offDrawables.Add(111, drO2S_Failed);
			offDrawables.Add(112, drHTR_Failed);
			offDrawables.Add(113, drEGR_Failed);

			offDrawables.Add(10000, drHCC_Failed);
			offDrawables.Add(10001, drNOX_Failed);
			offDrawables.Add(10002, drBPS_Failed);
			offDrawables.Add(10003, drDPF_Failed);

			noneDrawables.Add(103, drMIS_None);
			noneDrawables.Add(104, drFUE_None);
			noneDrawables.Add(105, drCCM_None);
			noneDrawables.Add(106, drCAT_None);
			noneDrawables.Add(107, drHCA_None);
			noneDrawables.Add(108, drEVA_None);
			noneDrawables.Add(109, drAIR_None);
			noneDrawables.Add(110, drACR_None);
			noneDrawables.Add(111, drO2S_None);
			noneDrawables.Add(112, drHTR_None);
			noneDrawables.Add(113, drEGR_None);

			noneDrawables.Add(10000, drHCC_None);
			noneDrawables.Add(10001, drNOX_None);
			noneDrawables.Add(10002, drBPS_None);
			noneDrawables.Add(10003, drDPF_None);
		}

		private void InitImage()
		{
			if (mView == null)
				return;

			imgMIS = mView.FindViewById<ImageView>(2131427422);
			imgFUE = mView.FindViewById<ImageView>(2131427423);
			imgCCM = mView.FindViewById<ImageView>(2131427424);
			imgCAT = mView.FindViewById<ImageView>(2131427425);
			imgHCA = mView.FindViewById<ImageView>(2131427426);
			imgEVA = mView.FindViewById<ImageView>(2131427427);
			imgAIR = mView.FindViewById<ImageView>(2131427430);
			imgACR = mView.FindViewById<ImageView>(2131427437);
			imgO2S = mView.FindViewById<ImageView>(2131427431);
			imgHTR = mView.FindViewById<ImageView>(2131427432);
			imgEGR = mView.FindViewById<ImageView>(2131427433);

			imgHCC = mView.FindViewById<ImageView>(2131427428);
			imgNOX = mView.FindViewById<ImageView>(2131427429);
			imgBPS = mView.FindViewById<ImageView>(2131427434);
			imgDPF = mView.FindViewById<ImageView>(2131427436);

			images.Add(103, imgMIS);
			images.Add(104, imgFUE);
			images.Add(105, imgCCM);
			images.Add(106, imgCAT);
			images.Add(107, imgHCA);
			images.Add(108, imgEVA);
			images.Add(109, imgAIR);
			images.Add(110, imgACR);
			images.Add(111, imgO2S);
			images.Add(112, imgHTR);
			images.Add(113, imgEGR);

			images.Add(10000, imgHCC);
			images.Add(10001, imgNOX);
			images.Add(10002, imgBPS);
			images.Add(10003, imgDPF);
		}

		private Boolean IsDataChanged(int readinessId, float prevValue, float currentValue, float newValue)
		{
			if (currentValues.ContainsKey(readinessId) && prevValues.ContainsKey(readinessId))
			{
				currentValues[readinessId] = (int)newValue;

				if (currentValues[readinessId].Equals(prevValues[readinessId]))
					return false;
				else
				{
					prevValues[readinessId] = currentValues[readinessId];
					return true;
				}
			}

			return false;
		}

		public void SetImage(int readinessId, float value)
		{
			if (!prevValues.ContainsKey(readinessId) || !currentValues.ContainsKey(readinessId))
				return;
			
			if (!IsDataChanged(readinessId, prevValues[readinessId], currentValues[readinessId], value))
				return;

			Drawable drSelect = null;

			if (noneDrawables.ContainsKey(readinessId))
			{
				  if ((int)value == 0)
					  drSelect = onDrawables[readinessId];
				  else
					  drSelect = offDrawables[readinessId];
			}

			if (drSelect != null)
				SetDrawableImage(images[readinessId], drSelect);
		}

		private void SetDrawableImage(ImageView imgView, Drawable drImage)
		{
			if (imgView == null || drImage == null)
				return;

			mActivity.RunOnUiThread(() =>
			{
				imgView.SetImageDrawable(drImage);
				imgView.SetScaleType(ImageView.ScaleType.FitXy);
			});
		}


	}
