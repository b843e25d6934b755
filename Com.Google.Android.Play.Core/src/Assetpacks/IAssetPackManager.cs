/*
 * Exposes the Java AssetPackManager of Play Core asset delivery to .NET. Each member carries a
 * Register attribute naming the Java method and its JNI signature, and the named
 * IAssetPackManagerInvoker handler forwards a managed call to the Java object. A typical flow
 * registers an IAssetPackStateUpdateListener, then requests packs by name with Fetch or queries
 * them with GetPackStates. It then reads where installed packs live through GetPackLocation,
 * PackLocations or GetAssetLocation. Members returning Tasks.Task hand back Play Core's own task
 * type, not a System.Threading.Tasks task, so they cannot be awaited directly.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Google.Android.Play.Core.Assetpacks {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/interface[@name='AssetPackManager']"
	[Register ("com/google/android/play/core/assetpacks/AssetPackManager", "", "Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker")]
	public partial interface IAssetPackManager : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// Bound to getPackLocations with signature ()Ljava/util/Map;, so the Java map arrives as a
		/// dictionary keyed by pack name, holding only packs already on the device.
		/// </summary>
		global::System.Collections.Generic.IDictionary<string, global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation>? PackLocations {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.play.core.assetpacks']/interface[@name='AssetPackManager']/method[@name='getPackLocations' and count(parameter)=0]"
			[Register ("getPackLocations", "()Ljava/util/Map;", "GetGetPackLocationsHandler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")] get;
		}

		/// <summary>
		/// Unlike Fetch, Cancel returns an AssetPackStates snapshot at once rather than a task. The
		/// JNI signature string must match the Java method exactly, or the runtime cannot resolve
		/// it.
		/// </summary>
		[Register ("cancel", "(Ljava/util/List;)Lcom/google/android/play/core/assetpacks/AssetPackStates;", "GetCancel_Ljava_util_List_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Assetpacks.AssetPackStates? Cancel (global::System.Collections.Generic.IList<string>? p0);

		[Register ("clearListeners", "()V", "GetClearListenersHandler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		void ClearListeners ();

		/// <summary>
		/// Starts downloading the named packs; progress for each pack arrives through listeners
		/// added with RegisterListener, not through the returned task.
		/// </summary>
		[Register ("fetch", "(Ljava/util/List;)Lcom/google/android/play/core/tasks/Task;", "GetFetch_Ljava_util_List_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Tasks.Task? Fetch (global::System.Collections.Generic.IList<string>? p0);

		/// <summary>
		/// Takes the pack name first and then the asset path inside that pack.
		/// </summary>
		[Register ("getAssetLocation", "(Ljava/lang/String;Ljava/lang/String;)Lcom/google/android/play/core/assetpacks/AssetLocation;", "GetGetAssetLocation_Ljava_lang_String_Ljava_lang_String_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Assetpacks.AssetLocation? GetAssetLocation (string? p0, string? p1);

		/// <summary>
		/// Gives null for a pack that is not available on the device, so callers check before
		/// reading its paths.
		/// </summary>
		[Register ("getPackLocation", "(Ljava/lang/String;)Lcom/google/android/play/core/assetpacks/AssetPackLocation;", "GetGetPackLocation_Ljava_lang_String_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Assetpacks.AssetPackLocation? GetPackLocation (string? p0);

		[Register ("getPackStates", "(Ljava/util/List;)Lcom/google/android/play/core/tasks/Task;", "GetGetPackStates_Ljava_util_List_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Tasks.Task? GetPackStates (global::System.Collections.Generic.IList<string>? p0);

		/// <summary>
		/// The Java side keeps each registered listener until UnregisterListener or ClearListeners
		/// removes it.
		/// </summary>
		[Register ("registerListener", "(Lcom/google/android/play/core/assetpacks/AssetPackStateUpdateListener;)V", "GetRegisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		void RegisterListener (global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0);

		[Register ("removePack", "(Ljava/lang/String;)Lcom/google/android/play/core/tasks/Task;", "GetRemovePack_Ljava_lang_String_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Tasks.Task? RemovePack (string? p0);

		/// <summary>
		/// Needs a live Activity, since the confirmation is shown as UI over it.
		/// </summary>
		[Register ("showCellularDataConfirmation", "(Landroid/app/Activity;)Lcom/google/android/play/core/tasks/Task;", "GetShowCellularDataConfirmation_Landroid_app_Activity_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		global::Com.Google.Android.Play.Core.Tasks.Task? ShowCellularDataConfirmation (global::Android.App.Activity? p0);

		[Register ("unregisterListener", "(Lcom/google/android/play/core/assetpacks/AssetPackStateUpdateListener;)V", "GetUnregisterListener_Lcom_google_android_play_core_assetpacks_AssetPackStateUpdateListener_Handler:Com.Google.Android.Play.Core.Assetpacks.IAssetPackManagerInvoker, Com.Google.Android.Play.Core")]
		void UnregisterListener (global::Com.Google.Android.Play.Core.Assetpacks.IAssetPackStateUpdateListener? p0);
	}
}
