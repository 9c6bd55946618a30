/*
 * Static settings shared across the game: language and country, service nation, app version,
 * connection target, market platform and currency, notice lists, and the login server endpoint.
 * InitializeLoginServerInfo picks the endpoint's address, port and protocol version from
 * _connectTarget and serviceNation, so both must be set before it runs. _loginServerIP,
 * _loginServerPort and _protocolVersion only return what that call last stored.
 * DoResetLoginServerInfo records an override that replaces the table values at the end of the next
 * InitializeLoginServerInfo, so it has to be called before that method to have any effect.
 */
using System.Collections.Generic;

using UnityEngine;
using Creatures;
using NorreNor;

using Loader;
using static Util;

using Facebook.MiniJSON;

using creatures;

namespace Creatures
{
	public class CreaturesConfig
	{
		/// <summary>
		/// Written only by InitializeLoginServerInfo and read through the three endpoint getters.
		/// </summary>
		private static LoginServerInfo _loginServerInfo;

		/// <summary>
		/// 초기 설정 언어
		/// </summary>
		public static Language _language = Language.None;
        public static string _languageCode = string.Empty;
		public static string _countryCode = string.Empty;
        /// <summary>
        /// Defaults to KOR until the serviceNation setter assigns another nation.
        /// </summary>
        private static ServiceNations _serviceNationCode = ServiceNations.KOR;
		//local build version
		public static bool _isLoadAppVersionName = false;
		public static string _appVersionName = "1.0.0";

		/// <summary>
		/// 연결하고자 하는 서버
		/// </summary>
		public static ConnectTarget _connectTarget = ConnectTarget.None;
        public static bool _isUsingOBB = false;
		public static string _marketURL = string.Empty;

        private static string _marketCurrencyCode = "USD";

		public static bool _isForceUpdate = false;

        public static ServiceNations serviceNation
        {
            get
            {
                return _serviceNationCode;
            }
            set
            {
                _serviceNationCode = value;
            }
        }

        /// <summary>
        /// Named like a field but computed from _loginServerInfo, so it reflects the last
        /// InitializeLoginServerInfo run.
        /// </summary>
        public static string _loginServerIP
        {
            get
            {
                return _loginServerInfo._ip;
            }
        }

        public static int _loginServerPort
        {
            get
            {
                return _loginServerInfo._port;
            }
        }

        public static string _protocolVersion
        {
            get
            {
                return _loginServerInfo._protocolVersion;
            }
        }

        public static string marketCurrencyCode
        {
            get
            {
                return _marketCurrencyCode;
            }
            set
            {
                // The comparison ignores case: assigning "usd" while "USD" is stored keeps the old
                // value and logs nothing. Only a different code replaces the value and logs the
                // change.
                if (_marketCurrencyCode.Equals(value, System.StringComparison.OrdinalIgnoreCase) == false)
                {
                    _marketCurrencyCode = value;
                    LOG.DebugUI(" CreatureConfig.cs> Change Market Currency Code : " + value);
                }
            }
        }

        public static List<string> _noticeUrlList = new List<string>();
        public static List<bool> _noticeActiveList = new List<bool>();

        /// <summary>
        /// Holds the override endpoint; _isResetLoginServerInfo decides whether it is used.
        /// </summary>
        private static LoginServerInfo resetServerInfo;
        private static bool _isResetLoginServerInfo = false;

        /// <summary>
        /// Logs and stores the override and raises the flag. No code here lowers the flag, so every
        /// later InitializeLoginServerInfo uses this endpoint.
        /// </summary>
        public static void DoResetLoginServerInfo(string ip, int port, string protocolVer)
        {
            ServiceModule.NativeLog(" Log> " + "ip : " + ip);
            ServiceModule.NativeLog(" Log> " + "port : " + port);
            ServiceModule.NativeLog(" Log> " + "version : " + protocolVer);
            _isResetLoginServerInfo = true;
            resetServerInfo._ip = ip;
            resetServerInfo._port = port;
            resetServerInfo._protocolVersion = protocolVer;
        }

		/// <summary>
		/// 로그인서버 설정
		/// </summary>
		public static void InitializeLoginServerInfo()
		{
			// ConnectTarget.None, the default, matches no case and leaves the endpoint unchanged.
			switch (_connectTarget)
			{
				case ConnectTarget.live:
					// The live port is set before the nation switch. KOR, TWN, VNM, SEA and AUDIT
					// keep it; Global, HWAN and JOON overwrite it.
					_loginServerInfo._port = 10571;
					// The live switch has no default, so a nation with no case here, such as
					// MARKETING, keeps its earlier address and protocol.
					switch (serviceNation)
					{
                        case ServiceNations.KOR:
							_loginServerInfo._ip = "live-kr.login.example";
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
                        case ServiceNations.Global:
							_loginServerInfo._ip = "live-global.login.example";
							_loginServerInfo._port = 20571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
						case ServiceNations.PG:
							_loginServerInfo._ip = "live-pg.login.example";
							_loginServerInfo._port = 10571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
						case ServiceNations.TWN:
							_loginServerInfo._ip = "live-twn.login.example";
							_loginServerInfo._protocolVersion = "0.3.1";
							break;
                        case ServiceNations.VNM:
                            _loginServerInfo._ip = "live-vnm.login.example";
                            _loginServerInfo._protocolVersion = "1.6.0";
                            // VNM
							break;
						case ServiceNations.SEA:
							_loginServerInfo._ip = "live-sea.login.example";
							_loginServerInfo._protocolVersion = "1.6.0";
							// SEA
							break;
						case ServiceNations.AUDIT:
							_loginServerInfo._ip = "203.0.113.10";
							_loginServerInfo._protocolVersion = "1.5.0";
							// AUDIT
							break;
						case ServiceNations.HWAN:
							_loginServerInfo._ip = "203.0.113.20";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
                        case ServiceNations.JOON:
							_loginServerInfo._ip = "203.0.113.21";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
					}
					break;
				// The qc branch sets no common port; each listed nation sets all three values, and
				// TWN and MARKETING fall through with nothing changed.
				case ConnectTarget.qc:
					switch(serviceNation)
					{
                        case ServiceNations.KOR:
							_loginServerInfo._ip = "qc-kr.login.example";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							// 【KOR】QC서버
                            break;
                        // Global uses the same host as KOR in qc and differs only by port.
                        case ServiceNations.Global:
							_loginServerInfo._ip = "qc-kr.login.example";
                            _loginServerInfo._port = 21571;
							_loginServerInfo._protocolVersion = "1.17.0";
							// 【Global】QC
                            break;
						case ServiceNations.PG:
							_loginServerInfo._ip = "qc-pg.login.example";
							_loginServerInfo._port = 12571;
							_loginServerInfo._protocolVersion = "1.17.0";
                            // PG
							break; 
                        case ServiceNations.VNM:
							_loginServerInfo._ip = "qc-vnm.login.example";
							_loginServerInfo._port = 10571;
                            _loginServerInfo._protocolVersion = "1.6.0";
                            // VNM
							break;
						// SEA shares the VNM qc host on a different port.
						case ServiceNations.SEA:
							_loginServerInfo._ip = "qc-vnm.login.example";
							_loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.6.0";
							// SEA
							break;
						case ServiceNations.AUDIT:
							_loginServerInfo._ip = "203.0.113.10";
                            _loginServerInfo._port = 10571;
							_loginServerInfo._protocolVersion = "1.5.0";
							// AUDIT
							break;
						case ServiceNations.HWAN:
							_loginServerInfo._ip = "203.0.113.20";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
                        case ServiceNations.JOON:
							_loginServerInfo._ip = "203.0.113.21";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
					}
					break;
				// Only this branch has a default case, so every nation gets an endpoint on the
				// development target.
				case ConnectTarget.develope:
					switch(serviceNation)
					{
						case ServiceNations.AUDIT:
							_loginServerInfo._ip = "203.0.113.10";
                            _loginServerInfo._port = 10571;
							_loginServerInfo._protocolVersion = "1.5.0";
							break;
						case ServiceNations.TWN:
							_loginServerInfo._ip = "203.0.113.22";
                            _loginServerInfo._port = 13571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
						case ServiceNations.PG:
							_loginServerInfo._ip = "203.0.113.30";
							_loginServerInfo._port = 11571; 
							_loginServerInfo._protocolVersion = "1.17.0";
							break; 
						case ServiceNations.MARKETING:
							_loginServerInfo._ip = "203.0.113.22";
							_loginServerInfo._port = 12571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
						case ServiceNations.HWAN:
							_loginServerInfo._ip = "203.0.113.20";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
                        case ServiceNations.JOON:
							_loginServerInfo._ip = "203.0.113.21";
                            _loginServerInfo._port = 11571;
							_loginServerInfo._protocolVersion = "1.17.0";
							break;
						default:
							_loginServerInfo._ip = "203.0.113.22";
                            _loginServerInfo._port = 11571;
                            _loginServerInfo._protocolVersion = "1.17.0";
							break;					
					}
					break;
			}

            // The override is applied last, so it wins over every table entry and also applies
            // when the target is None.
            if (_isResetLoginServerInfo)
            {
                ServiceModule.NativeLog(" Log> " + "Reset Login Server Info");
                _loginServerInfo._ip = resetServerInfo._ip;
                _loginServerInfo._port = resetServerInfo._port;
                _loginServerInfo._protocolVersion = resetServerInfo._protocolVersion;
            }
		}

		/// <summary>
		/// Unlike marketCurrencyCode, the setter stores and logs every assignment, even when the
		/// value does not change.
		/// </summary>
		public static MarketPlatform MarketPlatform
		{
			get
			{
				return _marketPlatform;
			}
			set
			{
				_marketPlatform = value;
				LOG.DebugUI(" CreaturesConfig.cs> Market Platform Set : " + value.ToString());
			}
		}

		private static MarketPlatform _marketPlatform = MarketPlatform.None;
	}
}
