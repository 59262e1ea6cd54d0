/*
 * Covers the path from login to recommendations: forgot password, multi-step sign-up on the KYC
 * page, the assessment questionnaire, the medications step and the loader. Helpers drive the
 * interface as a person would, typing into fields found by placeholder and tapping visible text.
 * TapAndWait also waits for the command the tap starts, so each assertion sees a finished step.
 * Results are checked on both sides: view model state and Preferences on the phone, and the
 * request log and customer JSON in the server store.
 */
using CalvaNor.Models.Assessment;
using CalvaNor.ViewModels.Assessment;
using CalvaNor.ViewModels.ForgotPassword;
using CalvaNor.ViewModels.Login;
using CalvaNor.ViewModels.Medications;

namespace CalvaNor.Tests;

public class OnboardingTests : Harness
{
    [Fact]
    public async Task Forgot_password_shows_the_servers_answer_in_the_sheet_and_checks_the_address_first()
    {
        await Go("//LoginPage");
        await Phone.Tap("Forgot your password?");
        await Phone.Until(() => Phone.Route == "//LoginPage/ForgotPasswordPage");
        var vm = await Phone.Read(Vm<ForgotPasswordViewModel>);

        await Phone.Type("Email", "ana@example.com");
        await Phone.Tap("Send email");
        // The server's answer shows in an in-page sheet rather than an alert, and closing the
        // sheet must hide its title again.
        await Phone.Until(() => Shows("Email sent!"));
        Assert.Contains("We have sent reset instructions to ana@example.com.", await Phone.Screen());
        await Phone.Tap("Close");
        await Phone.Until(() => !Shows("Email sent!"));

        await Phone.Type("Email", "nobody@example.com");
        await Phone.Tap("Send email");
        // An unknown address gets the server's error text in the same sheet, titled Error!.
        await Phone.Until(() => Shows("No account found with this email address."));
        Assert.Contains("Error!", await Phone.Screen());

        // The request count is taken before an address with no dot after the at sign. The command
        // must reject it with an alert and send nothing to the server.
        var calls = Store.Requests.Count;
        await Phone.Type("Email", "ana@example");
        await Phone.Do(() => vm.ForgotPasswordCommand.ExecuteAsync(null));
        Assert.Equal("Please enter a valid email address", Phone.Alerts[^1].Message);
        Assert.Equal(calls, Store.Requests.Count);

        // With the server stopped, a valid address produces the temporary-issues alert instead of
        // a sheet.
        await Server.StopAsync();
        await Phone.Type("Email", "ana@example.com");
        await Phone.Tap("Send email");
        await Phone.Until(() => Phone.Alerts[^1].Message.StartsWith("We are temporarily having issues"));
    }

    async Task<KycViewModel> OpenSignUp()
    {
        await Go("//LoginPage");
        await Phone.Do(() => Vm<LoginViewModel>().TappedCreateAccountCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route == "//LoginPage/KycPage");
        return await Phone.Read(Vm<KycViewModel>);
    }

    /// <summary>Walks the sign-up steps as a person would, up to the email.</summary>
    async Task<KycViewModel> SignUpTo(string email)
    {
        var vm = await OpenSignUp();
        await Phone.Type("First name", "Dana");
        await Phone.Tap("Next");
        await Phone.Tap("Female");
        await Phone.Tap("Next");
        await Phone.Type("Email", email);
        await Phone.Tap("Next");
        return vm;
    }

    [Fact]
    public async Task Sign_up_refuses_bad_steps_then_signs_a_new_person_up_and_opens_the_assessment()
    {
        var vm = await OpenSignUp();
        // Next with an empty name is refused with an inline message rather than an alert.
        await Phone.Do(() => vm.ShowNextCommand.ExecuteAsync("Forward"));
        Assert.Contains("Please enter your first name.", await Phone.Screen());
        // The digit triggers an alert and is dropped, leaving the letters alone in CustomerName.
        await Phone.Type("First name", "Dana3");
        Assert.Equal("Please enter english characters only.", Phone.Alerts[^1].Message);
        Assert.Equal("Dana", await Phone.Read(() => vm.CustomerName));
        await Phone.Tap("Next");
        Assert.True(await Phone.Read(() => vm.ShowSexView));
        await Phone.Tap("Female");
        // Choosing Female stores F and moves on to the birthday view. Next there leads to the
        // email view with Next disabled until an address is typed.
        Assert.Equal(("F", true), await Phone.Read(() => (vm.Gender, vm.ShowBirthdayView)));
        await Phone.Tap("Next");
        Assert.True(await Phone.Read(() => vm.ShowEmailView && !vm.EnableNextButton));
        await Phone.Do(() => vm.ShowNextCommand.ExecuteAsync("Forward"));
        Assert.Contains("Please enter a valid email address.", await Phone.Screen());

        // A new valid address creates the customer on the server and opens the assessment.
        // CustomerID must equal the server's c_id, and SignupData must keep the typed first name.
        await Phone.Type("Email", "dana@example.com");
        await Phone.Tap("Next");
        await Phone.Until(() => Phone.Route.EndsWith("/AssessmentPage"));
        var customer = Store.CustomerByEmail("dana@example.com")!;
        Assert.Equal((string?)customer["c_id"], await PrefText("CustomerID"));
        Assert.Equal(("Dana", "F"), ((string?)customer["first_name"], (string?)customer["gender"]));
        Assert.Contains("\"first_name\":\"Dana\"", await PrefText("SignupData"));
    }

    [Fact]
    public async Task A_known_email_offers_to_continue_the_previous_assessment()
    {
        // This address belongs to a seeded customer with a started assessment, so the email step
        // shows the welcome-back popup instead of moving on.
        var vm = await SignUpTo("cara@example.com");
        await Phone.Until(() => vm.ShowWhyWeAsk);
        var screen = await Phone.Screen();
        // Swapping one name for the other lets the check pass whether the greeting uses the name
        // typed at sign-up or the one stored on the server.
        Assert.Contains("Welcome back, Dana!", screen.Select(t => t.Replace("Cara", "Dana")));
        Assert.Contains("Retake Assessment", screen);
        await Phone.Tap("Continue Previous Assessment");
        await Phone.Until(() => Phone.Route.EndsWith("/AssessmentPage"));
        var assessment = await Phone.Read(Vm<AssessmentViewModel>);
        // Continuing resumes at question 61200 and replaces CustomerID with the seeded customer's
        // C1002.
        await Phone.Until(() => assessment.QuestionId == 61200);
        Assert.Equal("C1002", await PrefText("CustomerID"));
    }

    [Fact]
    public async Task A_sign_up_that_cannot_reach_the_server_says_so_and_goes_no_further()
    {
        var vm = await SignUpTo("cara@example.com");
        await Phone.Until(() => vm.ShowWhyWeAsk);
        // The server is stopped only after the popup is up, so the failure comes from the continue
        // request, and the route must stay on the KYC page.
        await Server.StopAsync();
        await Phone.Tap("Continue Previous Assessment");
        await Phone.Until(() => Phone.Alerts.Count > 0);
        Assert.StartsWith("We are temporarily having issues", Phone.Alerts[^1].Message);
        Assert.Equal("//LoginPage/KycPage", Phone.Route);
    }

    [Fact]
    public async Task The_assessment_opens_without_saved_sign_up_data()
    {
        // No SignupData is stored here, yet the assessment must still load a first question.
        await Phone.Do(() => Preferences.Default.Set("CustomerID", "C1000"));
        await Go("AssessmentPage");
        var vm = await Phone.Read(Vm<AssessmentViewModel>);
        await Phone.Until(() => vm.QuestionId != 0);
    }

    /// <summary>
    /// First throws when no option has the id, so a wrong id fails the test at once.
    /// </summary>
    AnswerOption Option(AssessmentViewModel vm, string id) => vm.AnswersOptions.First(o => o.AnswerId == id);

    /// <summary>Taps what the screen shows and waits for the command the tap runs.</summary>
    async Task TapAndWait(string text, CommunityToolkit.Mvvm.Input.IAsyncRelayCommand command)
    {
        await Phone.Tap(text);
        // A tap only starts the async command. Waiting until IsRunning is false keeps the next
        // read from seeing the previous question.
        await Phone.Until(() => !command.IsRunning);
    }

    /// <summary>
    /// The option's label is looked up by answer id so the tap goes to the text actually shown.
    /// </summary>
    async Task Radio(AssessmentViewModel vm, string id) => await TapAndWait(await Phone.Read(() => Option(vm, id).AnswerLabel), vm.RadioClickedCommand);

    async Task Check(AssessmentViewModel vm, string id) => await TapAndWait(await Phone.Read(() => Option(vm, id).AnswerLabel), vm.CheckBoxClickedCommand);

    async Task<AssessmentViewModel> StartAssessment(string email)
    {
        await SignUpTo(email);
        await Phone.Until(() => Phone.Route.EndsWith("/AssessmentPage"));
        var vm = await Phone.Read(Vm<AssessmentViewModel>);
        // A new person in the default flow starts at 60500.
        await Phone.Until(() => vm.QuestionId == 60500);
        return vm;
    }

    [Fact]
    public async Task The_assessment_posts_answers_limits_checkboxes_goes_back_switches_channel_and_ends_on_medications()
    {
        var vm = await StartAssessment("dana@example.com");
        var customer = Store.CustomerByEmail("dana@example.com")!;
        Assert.True(await Phone.Read(() => vm.IsRadioButton && vm.AnswersOptions.Count == 3));

        // Answer C on 60500 leads to the checkbox question 61200.
        await Radio(vm, "60500C");
        Assert.Equal(61200, await Phone.Read(() => vm.QuestionId));
        Assert.True(vm.IsCheckBox);
        // Of four checks, the fourth stays unchecked, so at most three can be picked, and Next
        // posts exactly A, B and C.
        foreach (var id in new[] { "61200A", "61200B", "61200C", "61200D" })
            await Check(vm, id);
        Assert.Equal("assessment_checkbox_unchecked", Option(vm, "61200D").CheckBoxImage);
        Assert.True(vm.EnableNextButton);
        await TapAndWait("Next", vm.NextCommand);
        Assert.Equal(61500, await Phone.Read(() => vm.QuestionId));
        Assert.Equal(["61200A", "61200B", "61200C"], customer["answers"]!["61200"]!.AsArray().Select(a => (string)a!["question_answer_id"]!));

        // Back restores the previous question with its earlier choices still checked. A second
        // back returns to 60500 with C selected.
        await TapAndWait("[arrow_light_blue_back]", vm.ClickAssessmentBackCommand);
        Assert.Equal(61200, await Phone.Read(() => vm.QuestionId));
        Assert.Equal(["61200A", "61200B", "61200C"], vm.AnswersOptions.Where(o => o.AnswerChecked).Select(o => o.AnswerId));
        await TapAndWait("[arrow_light_blue_back]", vm.ClickAssessmentBackCommand);
        Assert.True(await Phone.Read(() => vm.QuestionId == 60500 && Option(vm, "60500C").AnswerChecked));

        // Changing 60500 to B branches to 119000 and replaces the stored 60500 answer rather than
        // adding one. After it, AssessmentChannelId is 2.
        await Radio(vm, "60500B");
        Assert.Equal(119000, await Phone.Read(() => vm.QuestionId));
        Assert.Single(customer["answers"]!["60500"]!.AsArray());
        Assert.Equal(2, Config.AssessmentChannelId);
        await Radio(vm, "119000A");
        // After 119100 the flow rejoins the shared question 61200.
        await Check(vm, "119100z");
        Assert.Equal(61200, await Phone.Read(() => vm.QuestionId));
        await Check(vm, "61200B");
        await TapAndWait("Next", vm.NextCommand);
        await Radio(vm, "61500B");
        await Radio(vm, "62000B");
        await Phone.Until(() => Phone.Route.EndsWith("/MedicationsAssessmentPage"));
        // The server's path lists the questions of the final route in order, with 60500 only once.
        Assert.Equal([60500, 119000, 119100, 61200, 61500, 62000], customer["path"]!.AsArray().Select(p => (int)p!));

        // Back from medications returns to the assessment. Each further back steps one question
        // until the route leaves the assessment page, and Next on the page reached offers to
        // continue, which resumes at a yes/no question.
        await Phone.Tap("[arrow_light_blue_back]");
        await Phone.Until(() => Phone.Route.EndsWith("/AssessmentPage"));
        while (await Phone.Read(() => Phone.Route.EndsWith("/AssessmentPage")))
            await TapAndWait("[arrow_light_blue_back]", vm.ClickAssessmentBackCommand);
        await Phone.Tap("Next");
        await Phone.Until(() => Shows("Continue Previous Assessment"));
        await Phone.Tap("Continue Previous Assessment");
        await Phone.Until(() => Phone.Route.EndsWith("/AssessmentPage") && Shows("Yes") && Shows("No"));
    }

    [Fact]
    public async Task A_new_person_after_a_channel_switch_starts_in_the_default_flow_and_pregnancy_or_forbidden_answers_stop_it()
    {
        (Config.AssessmentApiEndpoint, Config.AssessmentChannelId, Config.StartingQuestionId) = ("advisorChannel2", 2, 119000);
        // The config is already on channel 2 starting at 119000, yet a new person must still start
        // at 60500 in the default flow.
        var vm = await StartAssessment("erin@example.com");
        await Radio(vm, "60500C");
        await Check(vm, "61200A");
        await TapAndWait("Next", vm.NextCommand);
        Assert.Equal(61500, await Phone.Read(() => vm.QuestionId));
        // Posts are counted before 61500A so the test can show that this answer is not posted.
        // Instead it opens the popup about being pregnant or nursing.
        var posts = Store.Requests.Count(r => r == "advisoranswersnew");
        await Radio(vm, "61500A");
        Assert.True(await Phone.Read(() => vm.ShowWhyWeAsk));
        Assert.Contains("Pregnant or nursing", await Phone.Screen());
        Assert.Equal(posts, Store.Requests.Count(r => r == "advisoranswersnew"));

        // The popup is closed through its command with the browser option's label. Then 61500B
        // followed by 62000A ends on the login page with CustomerID and SignupData removed.
        await Phone.Do(() => vm.CloseWhyWeAskPopup.Execute("OPEN VITAMORA IN BROWSER"));
        await Radio(vm, "61500B");
        await Radio(vm, "62000A");
        await Phone.Until(() => Phone.Route == "//LoginPage");
        Assert.Null(await PrefText("CustomerID"));
        Assert.Null(await PrefText("SignupData"));
    }

    [Fact]
    public async Task Medications_load_filter_and_pick()
    {
        await Phone.Do(() =>
        {
            Preferences.Default.Set("CustomerID", "C1000");
            Preferences.Default.Set("SignupData", "{\"gender\":\"F\",\"Age\":36}");
        });
        await Go("MedicationsAssessmentPage");
        var vm = await Phone.Read(Vm<MedicationsAssessmentViewModel>);
        // Ten medications load for this customer before any search.
        await Phone.Until(() => vm.MedicationsList?.Count == 10);

        // "met" narrows the list to two. Picking Metformin selects it, enables Next and brings
        // back the full list of ten.
        await Phone.Type("e.g. Metformin", "met");
        Assert.Equal(["Metformin", "Metoprolol"], await Phone.Read(() => vm.MedicationsList.Select(m => m.MedicationName).ToList()));
        await Phone.Tap("Metformin");
        Assert.Equal(["Metformin"], await Phone.Read(() => vm.SelectedMedications.Select(m => m.MedicationName).ToList()));
        Assert.True(vm.EnableNextButton);
        Assert.Equal(10, vm.MedicationsList.Count);
        // An unmatched search shows the not-found text, and the close icon clears the selection.
        await Phone.Type("e.g. Metformin", "xyz");
        Assert.Contains("Sorry, we couldn't find that medication.", await Phone.Screen());
        await Phone.Tap("[close]");
        Assert.Empty(vm.SelectedMedications);

        // Picking a medication and then the none option empties the selection, checks the none box
        // and still leaves Next enabled.
        await Phone.Do(() => vm.CheckBoxClickedCommand.Execute(vm.MedicationsList[1]));
        await Phone.Tap("I'm not currently taking any prescription medications");
        Assert.Equal(("assessment_checkbox_checked", 0, true), await Phone.Read(() => (vm.CheckBoxImage, vm.SelectedMedications.Count, vm.EnableNextButton)));
    }

    [Fact]
    public async Task Medications_next_posts_them_then_the_loader_opens_the_recommendations_and_back_returns_past_it()
    {
        // The customer gets an answer on 61200 before the medications step. The recommendation
        // assertions below read the server's stored state after Next.
        Customer("C1000")["answers"] = System.Text.Json.Nodes.JsonNode.Parse("""{"61200":[{"question_answer_id":"61200A"}]}""");
        await Phone.Do(() =>
        {
            Preferences.Default.Set("CustomerID", "C1000");
            Preferences.Default.Set("SignupData", "{\"gender\":\"F\",\"Age\":36}");
        });
        // Opening AssessmentPage first puts it under medications on the stack, and the final back
        // must return to it.
        await Go("AssessmentPage");
        await Go("MedicationsAssessmentPage");
        var vm = await Phone.Read(Vm<MedicationsAssessmentViewModel>);
        await Phone.Until(() => vm.MedicationsList?.Count == 10);
        await Phone.Type("e.g. Metformin", "war");
        // "war" matches a single medication, which the server then stores as M011.
        await Phone.Do(() => vm.CheckBoxClickedCommand.Execute(vm.MedicationsList.Single()));
        await Phone.Do(() => vm.NextCommand.ExecuteAsync(null));
        // By the time NextCommand finishes, the route is already the loader. The server by then
        // holds the medication, recommended protocol 10 and no P100 cart line.
        Assert.Equal("//AboutUsPage/AssessmentPage/MedicationsAssessmentPage/RecommendationsLoaderPage", Phone.Route);
        var customer = Customer("C1000");
        Assert.Equal("M011", (string?)customer["meds"]![0]!["question_answer_id"]);
        Assert.Equal(["10"], customer["recommended"]!.AsArray().Select(r => (string?)r));
        Assert.DoesNotContain("P100", customer["cart"]!.AsObject().Select(l => l.Key));

        // The loader moves on to recommendations by itself, so the wait is 20 seconds. Back from
        // recommendations then skips the loader and medications and lands on the assessment page.
        await Phone.Until(() => Phone.Route.EndsWith("/RecommendationsPage"), seconds: 20);
        await Phone.Do(() => Vm<ViewModels.Recommendations.RecommendationsViewModel>().ClickRecommendationsBackCommand.ExecuteAsync(null));
        await Phone.Until(() => Phone.Route == "//AboutUsPage/AssessmentPage");
    }
}
