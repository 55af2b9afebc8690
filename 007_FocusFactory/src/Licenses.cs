/*
 * Checks and records per-host license keys. The expected key comes from the lowercased current
 * full host and the key passed in: DEC.Encrypt, then AES.Encode with a fixed suffix, then
 * Utils.MD5, uppercased at each step. CheckRegister compares that value with the stored Serial for
 * this host. CheckLicense compares it with a supplied license and, on a match, writes the license
 * into the LicenseConfigs serial list and saves it.
 */
using System;

using Focus.Cache;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 授权码管理类。
    /// </summary>
    public class Licenses
    {
        /// <summary>
        /// When true, CheckRegister accepts every call without reading the host or the stored
        /// serials; CheckLicense does not look at it.
        /// </summary>
        protected static bool isFreeVison = false;
        /// <summary>
        /// 验证授权码是否已注册。
        /// </summary>
        /// <param name="skey">密钥</param>
        /// <returns>返回判断结果</returns>
        public static bool CheckRegister(string skey)
        {
            if (isFreeVison) return true;
            string bindDomain = FNTRequest.GetCurrentFullHost().ToLower();
            // An empty host can never equal a stored domain, so the check fails before the config
            // is read.
            if (bindDomain == "") return false;

            LicenseConfigInfo config = LicenseConfigs.GetConfig();
            foreach (Serial serial in config.Serials)
            {
                if (serial.Domain.ToLower() == bindDomain)
                {
                    string bind = DEC.Encrypt(bindDomain, skey).ToUpper();
                    if (serial.Key == Utils.MD5(AES.Encode(bind + "www.product-vendor.example", skey)).ToUpper())
                        return true;
                    // Only the first serial whose domain matches is tested; a key mismatch there
                    // returns false without trying later entries.
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// 验证授权码正确性。
        /// </summary>
        ///<param name="license">授权码</param>
        /// <param name="skey">密钥</param>
        /// <returns>返回判断结果</returns>
        public static bool CheckLicense(string license, string skey)
        {
            string bindDomain = FNTRequest.GetCurrentFullHost().ToLower();
            string bind = DEC.Encrypt(bindDomain, skey).ToUpper();
            // This is the same derivation as in CheckRegister, so a license stored here passes
            // CheckRegister for this host when the same skey is given.
            if (license == Utils.MD5(AES.Encode(bind + "www.product-vendor.example", skey)).ToUpper())
            {
                bool hasDomain = false;
                LicenseConfigInfo config = LicenseConfigs.GetConfig();
                foreach (Serial serial in config.Serials)
                {
                    if (serial.Domain.ToLower() == bindDomain)
                    {
                        // An existing entry for the host has its key overwritten instead of
                        // gaining a duplicate.
                        serial.Key = license;
                        hasDomain = true;
                        break;
                    }
                }
                if (!hasDomain)
                {
                    Serial sd = new Serial();
                    sd.Domain = bindDomain;
                    sd.Key = license;
                    // The array grows by one and keeps the old order, e.g. two serials become
                    // three with the new host last.
                    Serial[] newSerials = new Serial[config.Serials.Length + 1];
                    for (int i = 0; i < config.Serials.Length; i++)
                    {
                        newSerials[i] = config.Serials[i];
                    }
                    newSerials[newSerials.Length - 1] = sd;
                    config.Serials = newSerials;
                }
                LicenseConfigs.SaveConfig(config);
                    
                return true;
            }
            else
                return false;          
        }
    }
}
