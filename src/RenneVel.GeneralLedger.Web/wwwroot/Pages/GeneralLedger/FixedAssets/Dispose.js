// The dispose modal: proceeds need the account that receives them; the page's POST handler posts the disposal.
(async function () {
    await gl.fillAccounts('#disposeProceedsAccount');
    $('#disposeDate').val(new Date().toISOString().substring(0, 10));
    $('#disposeProceeds').on('input', function () { $('#disposeProceedsAccountGroup').toggle(Number(this.value) > 0); });
    $('#btnFixedAssetDisposeSave').on('click', function () {
        gl.postPage('/GeneralLedger/FixedAssets/Dispose', {
            'ViewModel.Id': $('#disposeAssetId').val(), 'ViewModel.DisposalDate': $('#disposeDate').val(), 'ViewModel.Proceeds': $('#disposeProceeds').val() || 0,
            'ViewModel.SelectedAccountId': $('#disposeProceedsAccount').val(), 'ViewModel.Notes': $('#disposeNotes').val()
        }, '#fixedAssetDisposeModal', '#disposeDate-error');
    });
})();
