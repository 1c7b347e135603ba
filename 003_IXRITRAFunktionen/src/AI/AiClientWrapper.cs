/*
 * Sends a single chat request to an OpenAI-compatible endpoint and returns the reply text. The
 * constructor binds a ChatClient to one base URL and model. AnfrageStellen builds a system message
 * and a user message, which holds text and optionally an image. It forces the JSON object response
 * format and optionally sets the reasoning effort.
 */
using OpenAI;
using OpenAI.Chat;
using System.ClientModel;

namespace IXRITRA.Funktionen.AI;

public class AiClientWrapper
{
    private readonly ChatClient _client;

    public const string EndpointOllama = "http://localhost:11434/v1";
    public const string EndpointOllamaCloud = "https://ollama.com/v1/";
    public const string EndpointOpenAi = "https://api.openai.com/v1";
    public const string EndpointGemini = "https://generativelanguage.googleapis.com/v1beta/openai/";

    /// <param name="apiKey">Ein Key kann "" sein</param>
    public AiClientWrapper(string baseUrl, string model, string apiKey)
    {
        
        // SDK-Einstellungen
        var options = new OpenAIClientOptions()
        {
            Endpoint = new Uri(baseUrl)
        };

        // An empty key is replaced by a placeholder, so the credential never carries an empty
        // value, even for endpoints that ignore keys.
        _client = new ChatClient(
            model: model,
            credential: new ApiKeyCredential(string.IsNullOrEmpty(apiKey) ? "unused" : apiKey),
            options: options
        );
    }

    public async Task<string> AnfrageStellen( string userText, string systemPrompt,
                                              ChatReasoningEffortLevel? reasoningEffortLevel,
                                              byte[]? imageBytes = null)
    {
        // Nachrichten-Kette zusammenbauen
        var messages = new List<ChatMessage>
        {
            ChatMessage.CreateSystemMessage(systemPrompt)
        };

        // multimodale Nachfrage?
        if (imageBytes != null)
        {
            // The image bytes are always labelled image/jpeg, so callers must pass JPEG data.
            messages.Add(ChatMessage.CreateUserMessage(
                ChatMessageContentPart.CreateTextPart(userText),
                ChatMessageContentPart.CreateImagePart(BinaryData.FromBytes(imageBytes),
                                                       "image/jpeg")
                )); ;
        }
        else
        {
            messages.Add(ChatMessage.CreateUserMessage(userText));
        }

        // KI-Anweisungen inkl. Zwang zu JSON
        var options = new ChatCompletionOptions
        {
            ResponseFormat = ChatResponseFormat.CreateJsonObjectFormat()
        };

        
        // When the effort is null, the request carries no reasoning setting at all.
        if (reasoningEffortLevel.HasValue)
        {
            options.ReasoningEffortLevel = reasoningEffortLevel;
        }

        // Anfrage an die KI
        var response = await _client.CompleteChatAsync(messages, options);

        // Only the first content part is read, and a null text becomes "{}", an empty JSON object,
        // which fits the forced JSON format.
        return response.Value.Content[0].Text ?? "{}";
    }
   

}
