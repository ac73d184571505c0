/*
 * Tests the exception types on their own, without HTTP traffic. It checks which errors count as
 * transient and what retry delay each suggests, how validation errors are collected, grouped and
 * summarised, and how exceptions become user-facing messages and a structured error report.
 * Exceptions are built directly or through the builder and static factories of
 * CalrezoValidationException.
 */
using System.Net;
using ObleNia.Exceptions;

namespace ObleNia.Tests;

public class ExceptionTests
{
    [Fact]
    public void Transient_errors_and_their_retry_delays()
    {
        var server = new CalrezoServerException("down", HttpStatusCode.ServiceUnavailable);
        var rateLimit = new CalrezoRateLimitException("slow down", TimeSpan.FromSeconds(7));
        var timeout = new CalrezoApiException("late", HttpStatusCode.GatewayTimeout);
        var notFound = new CalrezoNotFoundException("product", "P1");

        Assert.True(server.IsTransient());
        // A plain HttpRequestException also counts as transient.
        Assert.True(new HttpRequestException("reset").IsTransient());
        Assert.False(notFound.IsTransient());
        // A server error backs off with the attempt number, so attempt 3 gives 4 seconds. A rate
        // limit always uses its own 7 seconds, a 504 at attempt 10 is capped at 30 seconds, and a
        // non-transient error gives null.
        Assert.Equal(TimeSpan.FromSeconds(4), server.GetRetryDelay(3));
        Assert.Equal(TimeSpan.FromSeconds(7), rateLimit.GetRetryDelay(5));
        Assert.Equal(TimeSpan.FromSeconds(30), timeout.GetRetryDelay(10));
        Assert.Null(notFound.GetRetryDelay());
        Assert.Equal("product with ID 'P1' not found", notFound.Message);
    }

    [Fact]
    public void Validation_errors_are_gathered_by_field_and_summarised()
    {
        var validation = CalrezoValidationException.CreateBuilder()
            .WithMessage("Customer is invalid")
            .WithRequestId("req-1")
            .WithError("email", "is required", "required")
            .WithError("phone", "is too short", severity: ValidationSeverity.Warning)
            .WithError("email", "is malformed")
            .Build();
        // A conflict can carry its own validation errors, which GetAllValidationErrors returns
        // below.
        var conflict = new CalrezoConflictException("taken", [new ValidationError("iv_id", "already used")]);
        var wrapped = new CalrezoOperationException("create failed", validation);

        Assert.Equal(2, validation.GetFieldErrors("email").Count);
        Assert.True(validation.HasFieldError("phone"));
        Assert.False(validation.HasFieldError("name"));
        Assert.Equal("req-1", validation.RequestId);
        // The summary groups errors by field in first-seen order, so the second email error moves
        // ahead of phone. A Code line appears only where a code was given, and the warning's
        // severity is not printed.
        Assert.Equal(
            "Customer is invalid\nValidation errors:\n  - email: is required\n    Code: required\n  - email: is malformed\n  - phone: is too short\n",
            validation.GetErrorSummary().ReplaceLineEndings("\n"));
        // Through the wrapping operation exception, the inner errors come back in insertion order
        // rather than grouped.
        Assert.Equal(["email", "phone", "email"], wrapped.GetAllValidationErrors().Select(e => e.Field));
        Assert.Equal("already used", Assert.Single(conflict.GetAllValidationErrors()).Message);
        Assert.Equal(["a", "b"], CalrezoValidationException.FromFieldErrors(("a", "x"), ("b", "y")).GetErrorFields());
        // Without an explicit message, FromErrors states the number of errors.
        Assert.Equal("Validation failed with 1 error(s)",
            CalrezoValidationException.FromErrors([new ValidationError("a", "x")]).Message);
    }

    [Fact]
    public void User_friendly_messages_and_the_error_report()
    {
        var validation = CalrezoValidationException.FromFieldErrors(("name", "is required"));
        // WithContext and WithRequestId return the type given to them, so the chain stays a
        // CalrezoNotFoundException.
        var exception = new CalrezoNotFoundException("order", "O1")
            .WithContext<CalrezoNotFoundException>("shop", "north")
            .WithRequestId<CalrezoNotFoundException>("req-9");

        var report = exception.ToErrorReport();

        // User messages are generic unless includeDetails is set; the rate-limit message states
        // the delay in whole seconds.
        Assert.Equal("Please check your input and try again.", validation.ToUserFriendlyMessage());
        Assert.Contains("name: is required", validation.ToUserFriendlyMessage(includeDetails: true));
        Assert.Equal("The requested resource was not found.", exception.ToUserFriendlyMessage());
        Assert.Equal("Rate limit exceeded. Please wait 9 seconds before retrying.",
            new CalrezoRateLimitException("slow", TimeSpan.FromSeconds(9)).ToUserFriendlyMessage());
        Assert.Equal("An unexpected error occurred. Please try again later.", new Exception().ToUserFriendlyMessage());
        Assert.Equal(typeof(CalrezoNotFoundException).FullName, report["ExceptionType"]);
        Assert.Equal("req-9", report["RequestId"]);
        // Context comes back in the report as a nested dictionary.
        Assert.Equal("north", ((Dictionary<string, object>)report["Context"])["shop"]);
    }
}
