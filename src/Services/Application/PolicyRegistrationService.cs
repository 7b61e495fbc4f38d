/*
 * Creates Polly retry policies and stores them in the shared policy registry under a caller-chosen
 * key. Each policy retries on any exception and logs every retry through the logger. The
 * exponential variant waits 2 to the power of the attempt number in seconds. The linear variant
 * waits for each listed number of seconds in turn. Both add a random delay of under a second,
 * taken from one static Random that is guarded by a lock.
 */
using System;
using System.Linq;
using EnsureThat;
using Polly;
using Polly.Registry;
using Prism.Logging;
using Common.Extensions;
using Services.Application.Contracts;

namespace Services.Application
{
    internal sealed class PolicyRegistrationService : IPolicyRegistrationService
    {
        /// <summary>
        /// Random is not safe for concurrent use, so the single shared instance is only touched
        /// while holding this lock.
        /// </summary>
        private static readonly object JittererLockObject = new object();
        private static readonly Random Jitterer = new Random();

        private readonly IPolicyRegistry<string> _policyRegistry;
        private readonly ILoggerFacade _logger;

        public PolicyRegistrationService(IPolicyRegistry<string> policyRegistry, ILoggerFacade logger)
        {
            Ensure.That(policyRegistry, nameof(policyRegistry)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _policyRegistry = policyRegistry;
            _logger = logger;
        }

        public void RegisterRetryPolicy(string policyKey, int retriesCount)
        {
            _policyRegistry.Add(policyKey, CreateRetryPolicyWithExponentialStrategy(policyKey, retriesCount));
        }

        /// <summary>
        /// A call with a single int binds to the retriesCount overload instead. So this overload is
        /// reached only with zero or several values, or with an explicit array, and each value
        /// gives one retry's delay.
        /// </summary>
        public void RegisterRetryPolicy(string policyKey, params int[] seconds)
        {
            _policyRegistry.Add(policyKey, CreateRetryPolicyWithLinearStrategy(policyKey, seconds));
        }

        private Policy CreateRetryPolicyWithExponentialStrategy(string policyKey, int retriesCount)
        {
            return Policy
                .Handle<Exception>()
                .WaitAndRetry(
                    retryCount: retriesCount,
                    sleepDurationProvider: ra => CreateExponentialDelay(2, ra),
                    onRetry: OnRetry)
                .WithPolicyKey(policyKey);
        }

        /// <summary>
        /// Polly numbers attempts from 1, so with base 2 the waits for three retries are about 2, 4
        /// and 8 seconds, each plus up to a second of jitter.
        /// </summary>
        private static TimeSpan CreateExponentialDelay(int baseOfDegree, int retryAttemptNumber)
        {
            return TimeSpan.FromSeconds(Math.Pow(baseOfDegree, retryAttemptNumber)) + GetRandomlyDelayInRangeOfOneSecond();
        }

        /// <summary>
        /// An empty seconds list gives a policy with no retries, so the first exception propagates
        /// unchanged.
        /// </summary>
        private Policy CreateRetryPolicyWithLinearStrategy(string policyKey, params int[] seconds)
        {
            return Policy
                .Handle<Exception>()
                .WaitAndRetry(
                    sleepDurations: seconds.Select(CreateLinearDelay),
                    onRetry: OnRetry)
                .WithPolicyKey(policyKey);
        }

        private static TimeSpan CreateLinearDelay(int seconds)
        {
            return TimeSpan.FromSeconds(seconds) + GetRandomlyDelayInRangeOfOneSecond();
        }

        private static TimeSpan GetRandomlyDelayInRangeOfOneSecond()
        {
            lock (JittererLockObject)
            {
                // The upper bound of Next is exclusive, giving 0 to 999 milliseconds.
                return TimeSpan.FromMilliseconds(Jitterer.Next(0, 1000));
            }
        }

        private void OnRetry(Exception exception, TimeSpan timeSpan, int retryCount, Context context)
        {
            // retryCount is the 1-based attempt number and timeSpan is the wait about to be taken.
            // The mm\:ss\:fff format shows minutes, seconds and milliseconds.
            _logger.Error(
                $"Retry {retryCount} of {context.PolicyKey} with a pause of {timeSpan:mm\\:ss\\:fff} s after " +
                $"at {context.OperationKey}, due to: {exception}");
        }
    }
}
