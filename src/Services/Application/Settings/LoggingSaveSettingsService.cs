/*
 * Wraps another ISaveSettingsService so that any exception thrown while saving, whether for one
 * settings object or for all of them, is logged with Category.Exception and Priority.High instead
 * of reaching the caller. Callers therefore see no difference between a failed save and a
 * successful one.
 */
using System;
using System.Configuration;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts.Settings;

namespace Services.Application.Settings
{
    internal sealed class LoggingSaveSettingsService : ISaveSettingsService
    {
        private readonly ISaveSettingsService _saveSettingsService;
        private readonly ILoggerFacade _logger;

        public LoggingSaveSettingsService(ISaveSettingsService saveSettingsService, ILoggerFacade logger)
        {
            Ensure.That(saveSettingsService, nameof(saveSettingsService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _logger = logger;
            _saveSettingsService = saveSettingsService;
        }

        public void SaveChanges(SettingsBase settings)
        {
            try
            {
                _saveSettingsService.SaveChanges(settings);
            }
            catch (Exception ex)
            {
                // Concatenating ex calls ToString, so the logged text includes the exception type,
                // message and stack trace.
                _logger.Log("Exception thrown while saving changes to user settings: " + ex, Category.Exception, Priority.High);
            }
        }

        public void SaveChanges()
        {
            try
            {
                _saveSettingsService.SaveChanges();
            }
            catch (Exception ex)
            {
                _logger.Log("Exception thrown while saving changes to user settings: " + ex, Category.Exception, Priority.High);
            }
        }
    }
}
