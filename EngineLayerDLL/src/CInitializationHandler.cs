/*
 * Drives the dispatcher's initialize and uninitialize exchanges with the peer over the engine
 * layer. HandleMessages casts each incoming message and routes it by Command to a request,
 * response or notify handler. Request handlers fill a reusable parameter object, serialize it,
 * post it to the transport, record its transaction ID in a shared map and start a command timer.
 * Response handlers look that ID up, remove it and pick the next Command from the status code.
 * Notify handlers stop the timer and set IsInitialized. InitializeInitializationHandler must run
 * first, because both request paths write into the parameter objects it creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using DispatcherShared;
using Dispatcher.Exception;
using System.Configuration;
using ModuleLoader;
using XMLParser;
using System.Management;

namespace EngineLayerDLL
{
	/// <summary>
	/// Engine-layer handler for initialize and uninitialize traffic; the only state kept between
	/// messages is the two parameter objects, the transaction map and IsInitialized.
	/// </summary>
	public class CInitializationHandler : CHandler
	{
		/// <summary>
		/// Pending requests keyed by the transaction ID string sent on the wire; an entry is added
		/// when a request is posted and removed when its response arrives, while notify handlers
		/// never read it.
		/// </summary>
		private Dictionary<string, CTransactionTask> m_mapOfTransactionIDtoTask = new Dictionary<string, CTransactionTask>();
		/// <summary>
		/// Shared engine layer, used for logging, audit, UI notification, DB access, ID generation,
		/// serialization and command timers.
		/// </summary>
		private CEngineLayer m_cEngineLayer;
		public CInitializationHandler(CEngineLayer cEngineLayer)
		{
			this.m_cEngineLayer = cEngineLayer;
		}
		/// <summary>
		/// Reused by every initialization request, so fields not set on a later request, such as
		/// the auth key after a failed config read, keep their earlier values.
		/// </summary>
		private CInitializationParams m_tInitializationParams = null;
		
		/// <summary>
		/// Reused by every uninitialize request; it is null until InitializeInitializationHandler
		/// runs.
		/// </summary>
		private CUninitializeReqParams m_tUninitParams = null;
		public ProcessState CurrentState
		{
			get;private set;
		}
		
		/// <summary>
		/// Set true by a "412" initialization response or a "200" initialization notify, and set
		/// false by any other notify code.
		/// </summary>
		public bool IsInitialized
		{
			get;
			set;
		}
		
		/// <summary>
		/// Returns 0 on success and -1 if allocation throws, after showing the error in a dialog
		/// that lets the program continue.
		/// </summary>
		public int InitializeInitializationHandler()
		{
			int nRetVal = 0;
			try
			{
				this.m_tInitializationParams = new CInitializationParams();
				this.m_tUninitParams = new CUninitializeReqParams();
				nRetVal = 0;
			}
			catch (System.Exception e)
			{
				nRetVal = -1;
				Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.DLG_Continue);
			}
			return nRetVal;
		}
		
		/// <summary>
		/// Runs the matching handler synchronously on the message body, and returns 0 whether or
		/// not the handler throws.
		/// </summary>
		public override int HandleMessages(Command nCommand, ref CMessage tMessage)
		{
			this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			try
			{
				// Every message routed here must be a CEngineLayerMessage; any other type throws
				// InvalidCastException, which the catch below logs.
				CEngineLayerMessage cEngineLayerMessage = (CEngineLayerMessage)tMessage;
				// The Command each handler returns is not passed back to the caller of this
				// method.
				switch (nCommand)
				{
					case Command.INITIALIZATION_START:
						this.HandleInitializationRequest(cEngineLayerMessage.m_strMessage);
						break;
					case Command.REQUEST_INITIALIZATION_RESPONSE:
						this.HandleInitializationResponse(cEngineLayerMessage.m_strMessage);
						break;
					case Command.REQUEST_INITIALIZATION_NOTIFY:
						this.HandleInitializationNotify(cEngineLayerMessage.m_strMessage);
						break;
					case Command.REQUEST_UNINITIALIZE:
						this.HandleUnintializeRequest(cEngineLayerMessage.m_strMessage);
						break;
					case Command.UNINTIALIZE_RES:
						this.HandleUnintializeResponse(cEngineLayerMessage.m_strMessage);
						break;
					case Command.UNINTIALIZE_NOTIFY:
						this.HandleUnintializeNotify(cEngineLayerMessage.m_strMessage);
						break;
					case Command.WAIT_INITIALIZATION_RESPONSE:
					case Command.WAIT_INITIALIZATION_NOTIFY:
					case Command.WAIT_UNINITIALIZATION_RES:
					case Command.WAIT_UNINITIALIZATION_NOTIFY:
					// Wait commands and unknown commands are ignored here apart from the enter and
					// exit logging.
					default:
						break;
				}
			}
			catch (System.Exception e)
			{
				// Any exception from a handler is logged and shown in a continue dialog, so a
				// single bad message does not stop dispatching.
				this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, e.ToString());
				Dispatcher.Exception.ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.DLG_Continue);
			}
			this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return 0;
		}
		
		/// <summary>
		/// Imposes no precondition; it returns 0 in every case.
		/// </summary>
		public override int PreConditionCheck()
		{
			return 0;
		}
		
		/// <summary>
		/// Builds and posts the init_req message, and returns WAIT_INITIALIZATION_RESPONSE on
		/// success or INITIALIZATION_ERR if any unguarded step throws.
		/// </summary>
		private Command HandleInitializationRequest(string ieVersion)
		{
			this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			Command nCmd = default(Command);
			
			this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Standard, "", "REQUEST TO INITIALIZE CDE.");
			try
			{
				// A stored dispatcher ID of 0 means this installation has none yet.
				int getDispatcherID = m_cEngineLayer.ModuleLoader.GetDBInterface().GetDispatcherID();
				if (getDispatcherID == 0)
				{
					// Adds a dispatcher row first, then reads back the new ID and stores it both
					// in memory and in the DB interface, so later runs take the else branch.
					this.m_cEngineLayer.executeAsyncDBOperation(QueryID.DBQUERY_ADD_NEW_DISPATCHER);
					getDispatcherID = (int)this.m_cEngineLayer.executeAsyncDBOperation(QueryID.DBQUERY_GET_NEW_DISPATCHER_ID);
					this.m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID = getDispatcherID;
					this.m_cEngineLayer.ModuleLoader.GetDBInterface().SetDispatcherID(getDispatcherID);
				}
				else
				{
					this.m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID = getDispatcherID;
				}
				this.m_tInitializationParams.m_strEvent = "init_req";
				// The same generated number is used as the wire transaction ID, as the map key in
				// string form, and as the ID passed to audit and transport.
				long nTransactionID = this.m_cEngineLayer.GenerateId();
				this.m_tInitializationParams.m_strTxnId = Convert.ToString(nTransactionID);
				this.m_tInitializationParams.m_strDeviceUA = "Dispatcher_UA";
				this.m_tInitializationParams.m_strManufacturer = "Brinetec";
				this.m_tInitializationParams.m_strModel = "Dispatcher";
				this.m_tInitializationParams.m_strUiVersion = this.m_cEngineLayer.GetDispatcherUiVersion();
				this.m_tInitializationParams.m_strIEVersion = ieVersion;
				// Removes every whitespace character from the OS name; for example "Windows 10
				// Pro" becomes "Windows10Pro".
				this.m_tInitializationParams.m_strBuildInfo = Regex.Replace(OsVersionHelper.GetOSName(true), "\\s", "");
				int nUICode = 0;
				try
				{
					// LANGUAGEID is read as a Windows culture ID; for example 1033 maps to "en"
					// and 1031 to "de".
					nUICode = Convert.ToInt32(this.m_cEngineLayer.ModuleLoader.GetDBInterface().GetParamValue("LANGUAGEID"));
					CultureInfo cultureInfo = new CultureInfo(nUICode);
					this.m_tInitializationParams.m_strUICultureCode = cultureInfo.TwoLetterISOLanguageName;
				}
				catch (System.Exception ex)
				{
					this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, ex.ToString());
					// A missing, non-numeric or unknown culture ID leaves the culture code at "en"
					// instead of failing the request.
					this.m_tInitializationParams.m_strUICultureCode = "en";
				}
				try
				{
					System.Configuration.Configuration cServerConfigFile = SharedProperties.ServerConfiguraion;
					// If the setting is absent, the indexer returns null and .Value throws; the
					// catch logs this, and the request still goes out with whatever auth key the
					// field already held.
					string lcmsauthen = cServerConfigFile.AppSettings.Settings["lcms_authkey"].Value;
					this.m_tInitializationParams.m_lcmsAuthKey = lcmsauthen;
				}
				catch (System.Exception)
				{
					this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, "ERROR while Getting LCMS AUTH KEY from Server Configuration file. To check the lcms_authkey is present in dispatcher.config file or not.");
				}
				
				//machine serial no
				m_tInitializationParams.m_machineSerialNo = GetMachineSerialNo();
				this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, m_tInitializationParams.m_strTxnId, "INITIALIZE CDE.");
				this.m_cEngineLayer.postAuditMessage("INITIALIZATION", "INITIALIZATION REQUEST TO CDE", nTransactionID, "");
				// Serialization happens only after every field is filled, so the message carries
				// this request's transaction ID and settings.
				byte[] valueMessage = this.m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerilaizeInitializationMessage(this.m_tInitializationParams);
				this.m_cEngineLayer.postTransportNotification(Command.INITIALIZATION_START, valueMessage, nTransactionID);
				CTransactionTask transactionTask = new CTransactionTask();
				transactionTask.m_nTransactionTask = Command.INITIALIZATION_START;
				// Recorded so that HandleInitializationResponse can match the reply; a repeated ID
				// overwrites the older entry.
				this.m_mapOfTransactionIDtoTask[this.m_tInitializationParams.m_strTxnId] = transactionTask;
				this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, m_tInitializationParams.m_strTxnId, "Posted event to transport layer to INITIALIZE CDE.");
				nCmd = Command.WAIT_INITIALIZATION_RESPONSE;
				// Started after posting; the response and notify handlers stop it for every
				// outcome except "202", which keeps it running until the notify arrives.
				m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.INITIALIZATION_START, true);
			}
			catch (System.Exception ex)
			{
				// Failure is logged at debug level only; the caller learns of it through
				// INITIALIZATION_ERR.
				this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "FAILED TO SEND INITIALIZE CDE: " + ex.ToString());
				nCmd = Command.INITIALIZATION_ERR;
			}

			this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCmd;
		}
		#region InitializationResponse

		/// <summary>
		/// Concatenates the BIOS SerialNumber of every Win32_Bios instance that WMI returns, in
		/// enumeration order.
		/// </summary>
		private string GetMachineSerialNo()
		{
			string sMachineSerialNo = string.Empty;
			try
			{
				ManagementObjectSearcher wmi = new ManagementObjectSearcher("select * from Win32_Bios");

				foreach (ManagementObject share in wmi.Get())
				{
					// A null SerialNumber throws here; the catch then returns whatever text was
					// gathered before it.
					sMachineSerialNo += share["SerialNumber"].ToString();
				}
			}
			catch (System.Exception ex)
			{
				this.m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, ex.ToString());

			}
			// Returns an empty string when WMI yields nothing or fails before the first serial is
			// read.
			return sMachineSerialNo;
		}

		/// <summary>
		/// Matches an initialization response to its pending request, and returns default(Command)
		/// when deserialization or lookup throws.
		/// </summary>
		private Command HandleInitializationResponse(string msgBody)
		{
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			Command nCommand = default(Command);
			try
			{
				// The header's TransactionID string must be numeric for the Convert.ToInt64 on the
				// next line, and it is also the map key.
				CInitializationResponseDeserialization cInitializationResponseDeserialization = this.m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CInitializationResponseDeserialization>(msgBody);
				long nTransactionID = Convert.ToInt64(cInitializationResponseDeserialization.cHeader.TransactionID);

				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " TXNID:" + nTransactionID + " INITIALIZATION RESPONSE RECEIVED.");
				// The dictionary indexer throws KeyNotFoundException for an unknown ID, so an
				// unmatched response ends in the catch below; the null branch is reached only if a
				// null task was stored.
				CTransactionTask transactionTask = m_mapOfTransactionIDtoTask[cInitializationResponseDeserialization.cHeader.TransactionID];
				if (transactionTask == null)
				{
					m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " TXNID:" + nTransactionID + " INITIALIZATION RESPONSE. TRANSACTION DOES NOT EXIST.");
					nCommand = Command.INITIALIZATION_ERR;
				}
				else
				{
					// The entry is removed before the status code is evaluated, so a second
					// response carrying the same ID fails the lookup.
					m_mapOfTransactionIDtoTask.Remove(cInitializationResponseDeserialization.cHeader.TransactionID);
					nCommand = this.HandleInitializationResponseCode(ref cInitializationResponseDeserialization);
				}
			}
			catch (System.Exception ex)
			{
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " ERROR: " + ex.ToString() + "INITIALIZATION RESPONSE. TRANSACTION DOES NOT EXIST.");
			}
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}

		/// <summary>
		/// Handles the response received from CDE as soon as it is initialized by the dispatcher
		/// </summary>
		private Command HandleInitializationResponseCode(ref CInitializationResponseDeserialization cInitializationResponseDeserialization)
		{
			// Turns the status code into the next Command; every code except "202" stops the
			// initialization timer.
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			Command nWaitCommand;

			long transactionID = Convert.ToInt64(cInitializationResponseDeserialization.cHeader.TransactionID);

			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug,
				"DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " TXNID:" + transactionID + "INITIALIZATION IS IN PROGRESS. DESC: " +
			 cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Description);

			m_cEngineLayer.postAuditMessage(
				"INITIALIZATION",
				"RECEIVED INITIALIZATION RESPONSE: Code: " +
				cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code,
				transactionID,
				""
				);

			// Codes are compared as exact strings; for example "202 " or "0202" falls to the
			// default branch.
			switch (cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code)
			{
				// "202" means the peer accepted the request; the UI is sent "100" and the timer
				// keeps running while the handler waits for the notify.
				case "202": // In Progress
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "100", "INITIALIZATION MESSAGE RECEIVED BY CDE.");
					nWaitCommand = Command.WAIT_INITIALIZATION_NOTIFY;
					break;
				case "400": // Error
					m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code, "");
					nWaitCommand = Command.INITIALIZATION_ERR;
					break;
				// "412" means initialization already exists, so the state is marked complete
				// without waiting for a notify.
				case "412": // Already Initialized
					m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
					IsInitialized = true;
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code, "");
					//Do not execute wait timer. Move to next state.
					nWaitCommand = Command.INITIALIZATION_COMPLETE;
					break;
				case "500": //Error 500
					m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code, "");
					nWaitCommand = Command.INITIALIZATION_ERR;
					break;
				case "503": //Error 503
					m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, cInitializationResponseDeserialization.cloginResponseBody.cDispatcherStatus.Code, "");
					nWaitCommand = Command.INITIALIZATION_ERR;
					break;
				// Any unrecognised code is reported to the UI as "400", so it cannot be told apart
				// from an explicit "400".
				default:
					m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "400", "");
					nWaitCommand = Command.INITIALIZATION_ERR;
					break;

			}
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nWaitCommand;
		}
		#endregion
		#region Initialization Notify
		/// <summary>
		/// Deserializes the notify and delegates to HandleInitializationNotifyCode; if that throws,
		/// it logs the error and returns default(Command).
		/// </summary>
		private Command HandleInitializationNotify(string msgBody)
		{
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			
			Command nCommand = default(Command);
			
			try
			{
				CInitializationNotifyDeserialization cInitializationNotifyDeserialization = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CInitializationNotifyDeserialization>(msgBody);
				nCommand = HandleInitializationNotifyCode(ref cInitializationNotifyDeserialization);
			}
			catch (System.Exception ex)
			{
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " TXNID: INITIALIZATION NOTIFY TO CDE. FAILED: " + ex.ToString());
			}
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}
		
		/// <summary>
		/// Ends the initialization exchange without reading the transaction header or the
		/// transaction map.
		/// </summary>
		private Command HandleInitializationNotifyCode(ref CInitializationNotifyDeserialization cInitializationNotifyDeserialization)
		{
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			
			// Stopped before the code is read, so every notify, successful or not, ends the wait
			// on the initialization timer.
			m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.INITIALIZATION_START);
			
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " TXNID: INITIALIZATION NOTIFY TO CDE. DESC: " +
												   cInitializationNotifyDeserialization.cloginResponseBody.cDispatcherStatus.Description);
			// Audited with transaction ID 0, because this path does not read the transaction ID
			// from the notify.
			m_cEngineLayer.postAuditMessage(
				"INITIALIZATION",
				"RECEIVED INITIALIZATION NOTIFY: Code:" + cInitializationNotifyDeserialization.cloginResponseBody.cDispatcherStatus.Code,
				0,
				""
				);
			Command nCommand;

			// Only "200" sets IsInitialized; "500" is sent to the UI as "500", and every other
			// code is sent as "400".
			switch (cInitializationNotifyDeserialization.cloginResponseBody.cDispatcherStatus.Code)
			{
				case "200":
					IsInitialized = true;
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "200", "");
					nCommand = Command.INITIALIZATION_COMPLETE;
					break;
				case "500":
					IsInitialized = false;
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "500", "");
					nCommand = Command.INITIALIZATION_ERR;
					break;
				default:
					IsInitialized = false;
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_CDE_INITIALIZATION_RESPONSE, "400", "");
					nCommand = Command.INITIALIZATION_ERR;
					break;
			}
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}		
		#endregion
		#region Shutdown

		#region EVENTUINITIALIZE_REQ
		/// <summary>
		/// Uninitialize processing
		/// </summary>
		private Command HandleUnintializeRequest(string strBody)
		{
			// Posts an uninit_req and returns WAIT_UNINITIALIZATION_RES, or UNINTIALIZE_ERR if any
			// step throws.
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			Command nCommand = default(Command);
			try
			{
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO UNINTIALIZE.");
				// Writes into the shared params object, which throws if
				// InitializeInitializationHandler has not run; the catch turns that into
				// UNINTIALIZE_ERR.
				this.m_tUninitParams.m_strEvent = "uninit_req";
				long nTransactionID = this.m_cEngineLayer.GenerateId();
				this.m_tUninitParams.m_strTxnId = Convert.ToString(nTransactionID);
				m_cEngineLayer.postAuditMessage("UNINITIALIZE", "REQUEST TO UNINITIALIZE.", nTransactionID, "");
				// Store in map
				CTransactionTask transactionTask = new CTransactionTask();
				transactionTask.m_nTransactionTask = Command.REQUEST_UNINITIALIZE;
				// Unlike the initialization path, the task is recorded before the message is
				// posted to the transport.
				this.m_mapOfTransactionIDtoTask[this.m_tUninitParams.m_strTxnId] = transactionTask;
				byte[] valueMessage = this.m_cEngineLayer.m_DispatchXMLEncoderSerializer.SerializeUninitializeRequest(this.m_tUninitParams);
				// The transport receives REQUEST_CDE_UNINITIALIZE, while the timer below and the
				// response handlers use REQUEST_UNINITIALIZE.
				m_cEngineLayer.postTransportNotification(Command.REQUEST_CDE_UNINITIALIZE, valueMessage, nTransactionID);
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + "REQUEST TO UNINITIALIZE:    POSTED EVENT TO TRANSPORT LAYER.");
				nCommand = Command.WAIT_UNINITIALIZATION_RES;
				// HandleUnintializeResponse stops this timer for every code except "202", and
				// HandleUnintializeNotify always stops it.
				m_cEngineLayer.ModuleLoader.StartCommandTimer(Command.REQUEST_UNINITIALIZE, true);
			}
			catch (System.Exception ex)
			{
				nCommand = Command.UNINTIALIZE_ERR;
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + " REQUEST TO SEND UNINITIALIZE FAILED: " + ex.ToString());
				// The failure audit is filed under the "LOGIN" category with transaction ID 0.
				m_cEngineLayer.postAuditMessage("LOGIN", "REQUEST TO SEND UNINTIALIZE FAILED.", 0, "");
			}

			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}
		#endregion
		#region EVENTUINITIALIZE_RES
		/// <summary>
		/// Handle response from CDE on Uninit.
		/// </summary>
		private Command HandleUnintializeResponse(string msgBody)
		{
			// Has no try/catch of its own, so a deserialization error or a non-numeric transaction
			// ID propagates to the catch in HandleMessages.
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			Command nCommand = default(Command);

			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED UNINTIALIZE RESPONSE.");
			CUnintializeResponse tUninitializeResponse = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CUnintializeResponse>(msgBody);
			string strTransactionID = tUninitializeResponse.tHeader.TransactionID;
			CTransactionTask transactionTask;
			// TryGetValue leaves transactionTask null for an unknown ID, so an unmatched response
			// takes the error branch instead of throwing.
			m_mapOfTransactionIDtoTask.TryGetValue(strTransactionID, out transactionTask);
			
			if (transactionTask == null)
			{
				// An unmatched response also ends the wait, so the uninitialize timer is stopped
				// here.
				m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.REQUEST_UNINITIALIZE);
				m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Error, "TransactionID:" + strTransactionID.ToString() + " TRANSACTION DOES NOT EXIST.");
				nCommand = Command.UNINTIALIZE_ERR;
			}
			else
			{
				// Inside this branch the key has just been found, so this test always passes and
				// the entry is always removed.
				if (m_mapOfTransactionIDtoTask.ContainsKey(strTransactionID))
				{
					m_mapOfTransactionIDtoTask.Remove(strTransactionID);
				}
				// "202" keeps the timer running and waits for the notify; any other code stops the
				// timer and fails the uninitialize.
				switch (tUninitializeResponse.tUnintializeResponseBody.tUnintializeResponseStatus.Code)
				{
					//"202" - request in progress
					case "202":
						m_cEngineLayer.postAuditMessage(
							"UNINITIALIZE",
							"UNINITIALIZE IN PROGRESS.",
							Convert.ToInt64(strTransactionID),
							""
							);
						m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED UNINIT RESPONSE: UNINIT IN PROGRESS.");
						m_cEngineLayer.SendUINotification(UINotificationEvent.UI_DISPATCHER_UNINIT_RESPONSE, "202", "SHUT DOWN IN PROGRESS.");
						nCommand = Command.WAIT_UNINITIALIZATION_NOTIFY;
						break;
					default:
						m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.REQUEST_UNINITIALIZE);
						m_cEngineLayer.postAuditMessage(
							"UNINITIALIZE",
							"UNINITIALIZE FAILED.",
						   Convert.ToInt64(strTransactionID),
						   ""
							);
						m_cEngineLayer.SendUINotification(UINotificationEvent.UI_DISPATCHER_UNINIT_RESPONSE, "400", "UNINIT FAILED.");
						nCommand = Command.UNINTIALIZE_ERR;
						break;
				}
			}
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}
		#endregion
		#region EVENTUNINITIALIZE_NOTIFY
		/// <summary>
		/// Handle notify from CDE on Uninit.
		/// </summary>
		private Command HandleUnintializeNotify(string msgBody)
		{
			// Stops the uninitialize timer before parsing, so even a malformed notify ends the
			// wait before its exception reaches HandleMessages.
			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			m_cEngineLayer.ModuleLoader.StopCommandTimer(Command.REQUEST_UNINITIALIZE);

			Command nCommand = default(Command);

			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + "RECEIVED UNINIT NOTIFY.");
			// The notify is not matched against the transaction map, and the audit records below
			// use transaction ID 0.
			CUnintializeNotify cUnintiNotify = m_cEngineLayer.m_DispatchXMLDecoder.Deserialize<CUnintializeNotify>(msgBody);
			// Only "200" completes the uninitialize; every other code is reported to the UI as
			// "400" and returns UNINTIALIZE_ERR.
			switch (cUnintiNotify.tUnintializeNotifyBody.tUnintializeResponseStatus.Code)
			{
				//"200  - request successful.
				case "200":
					m_cEngineLayer.postAuditMessage(
							 "UNINITIALIZE",
							 "UNINITIALIZE SUCCESSFULL.",
							 0,
							 ""
							 );
					m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "DispatcherID: " + m_cEngineLayer.m_DispatcherInfo.m_nDispatcherID + "UNINIT SUCCESSFULL.");
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_DISPATCHER_UNINIT_RESPONSE, "200", "UNINIT SUCCESSFULL.");
					nCommand = Command.UNINTIALIZE_COMPLETE;
					break;
				default:
					m_cEngineLayer.postAuditMessage(
						"UNINITIALIZE",
						"UNINITIALIZE FAILED.",
					   0,
					   ""
						);
					m_cEngineLayer.SendUINotification(UINotificationEvent.UI_DISPATCHER_UNINIT_RESPONSE, "400", "UNINIT FAILED.");
					nCommand = Command.UNINTIALIZE_ERR;
					break;
			}

			m_cEngineLayer.postLoggertNotification(eLogMesssageType.e_Debug, "", "EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
			return nCommand;
		}
		#endregion
		#endregion
	}
}
