// Balance sheet and profit and loss: each section's accounts with its total, then the result lines, as the form's data attributes name them.
$(function () {
    var $form = $('#statementForm');

    function row(text, amount, strong) {
        var $row = $('<tr>').append($('<td>').text(text), $('<td class="text-end">').text(amount === undefined ? '' : gl.money(amount)));
        return strong ? $row.addClass('fw-bold') : $row;
    }

    $form.on('submit', function (e) {
        e.preventDefault();
        gl.run(gl.api('GET', $form.data('url') + gl.query($form)), function (result) {
            $('#gl-message').attr('class', '').text('');
            var $body = $('#statementBody').empty();
            $form.data('sections').split(',').forEach(function (spec) {
                var [key, title, total] = spec.split('|');
                $body.append(row(title, undefined, true));
                result[key].forEach(function (r) { $body.append(row(r.accountCode + ' ' + r.accountName, r.amount)); });
                $body.append(row('Total ' + title.toLowerCase(), result[total], true));
            });
            $form.data('totals').split(',').forEach(function (spec) {
                var [key, title] = spec.split('|');
                $body.append(row(title, result[key], true));
            });
        });
    }).trigger('submit');
});
